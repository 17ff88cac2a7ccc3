/*
 * Gives the game typed save and load calls over one SaveSettingFile named savefile.txt, which is
 * created in Awake. Each setting has a fixed key and a default that is returned when nothing is
 * stored. Booleans are kept as 1 or 0, the review state as its int value and the free gift time as
 * a string. Per-item flags build their key from a prefix plus an index or name. FlushSave runs at
 * the end of the title and result phases and can also be called directly.
 */
using System;
using UnityEngine;

public class SaveMgr : ManagerBase<SaveMgr>
{
	//音楽が消音かどうかのキー
	const string MuteBGMKey = "MuteBGM";
    // MutBGM のデフォルト値
    const int MuteBGMDefaultValue = 0;

	//SEが消音かどうかのキー
	const string MuteSEKey = "MuteSE";
    // SEのデフォルト値
    const int MuteSEDefaultValue = 0;

	const string PlayCountKey = "PlayCount";
    const int PlayCountDefaultValue = 0;
    
    const string ReviewStateKey = "ReviewState";
	/// <summary>
	/// Stored as an int with values None 0, NeverAsk 1, AskLater 2 and Reviewed 3, so the default 0
	/// reads as None. A stored number outside these values still casts without error.
	/// </summary>
	public enum ReviewState {
	    None = 0,
	    NeverAsk,
	    AskLater,
	    Reviewed
	};
	const int ReviewStateDefaultValue = 0;
	
	const string LovePointKey = "LovePoint";
    const int LovePointDefaultValue = 0;
    
	const string BestScoreKey = "BestScore";
	const float BestScoreDefaultValue = 0.0f;

	const string PathedDistanceSumKey = "PathedDistanceSum";
	const float PathedDistanceSumDefaultValue = 0.0f;

	const string LastUsedPlayerKey = "LastUsedPlayer";
    const int LastUsedPlayerDefaultValue = 0;

	const string LastUsedHumanKey = "LastUsedHuman";
    const int LastUsedHumanDefaultValue = 0;

	const string NextFreeGiftTimeKey = "NextFreeGiftTime";
    const string NextFreeGiftTimeDefaultValue = "";

    const string AchievePrefixKey = "Achieve_";

    const string DriverPrefixKey = "Driver_";

    const string PlayerPrefixKey = "Player_";

    const string EveryplayAutoRecordKey = "EveryplayAutoRecord";
    /// <summary>
    /// Unlike the mute flags, this defaults to 1, so auto-record reads as on until it is set.
    /// </summary>
    const int EveryplayAutoRecordDefaultValue = 1;

    const string LanguageTypeKey = "LanguageType";
    /// <summary>
    /// Returned by LoadLanguageType when no language has been saved.
    /// </summary>
    const int LanguageTypeDefaultValue = -1;

	//セーブファイルクラス
	SaveSettingFile settingSave;

	protected override void Awake()
	{
		base.Awake();

		// Every method below goes through this object, so no Save or Load call may run before
		// Awake.
		settingSave = new SaveSettingFile("savefile.txt");
	}
	
	protected override void EndTitle()
	{
		base.EndTitle();
		
		// Flushes the save file when the title phase ends; EndResult does the same after each
		// result.
		FlushSave();
	}

	protected override void EndResult()
	{
		base.EndResult();
		
		FlushSave();
	}


	///<summary>
	///セーブファイルのリセット
	///</summary>
	public void ResetSave()
	{
		settingSave.ResetSave();
	}

	///<summary>
	///セーブファイルを反映させる
	///</summary>
	public void FlushSave()
	{
		settingSave.Flush();
	}

	///<summary>
	///BGM消音状態を保存する
	///</summary>
	public void SaveMuteBGM(bool isMute)
	{		
		//キーに対してisMuteを保存
		settingSave.Save(MuteBGMKey, isMute ? 1 : 0);
	}

	///<summary>
	///BGM消音状態を読み込む
	///</summary>
	public bool LoadMuteBGM()
	{
		//保存されている値から読み込む
		return settingSave.Load(MuteBGMKey, MuteBGMDefaultValue) == 1 ? true : false;
	}

	///<summary>
	///SE消音状態を保存する
	///</summary>
	public void SaveMuteSE(bool isMute)
	{
		//キーに対してisMuteを保存
		settingSave.Save(MuteSEKey, isMute ? 1 : 0);
	}

	///<summary>
	///SE消音状態を読み込む
	///</summary>
	public bool LoadMuteSE()
	{
		//保存されている値から読み込む
		return settingSave.Load(MuteSEKey, MuteSEDefaultValue) == 1 ? true : false;
	}

	///<summary>
	///プレイ回数を数えてセーブファイルに保存する
	///</summary>
	public void CountUpAndSavePlayCount()
	{
		// Reads, adds one and writes back. For example, a stored 4 becomes 5, and with nothing
		// stored the default 0 becomes 1.
		SavePlayCount(LoadPlayCount() + 1);
	}

	///<summary>
	///プレイ回数を保存する(使用禁止)
	///</summary>
	private void SavePlayCount(int num)
	{
		settingSave.Save(PlayCountKey, num);
	}

	///<summary>
	///プレイ回数を読み込む
	///</summary>
    public int LoadPlayCount()
    {
        return settingSave.Load(PlayCountKey, PlayCountDefaultValue);
    }


	///<summary>
	///レビュー状態の保存
	///</summary>
	public void SaveReviewState(ReviewState state)
	{
		settingSave.Save(ReviewStateKey, (int)state);
	}

	///<summary>
	///レビュー状態の読み込み
	///</summary>
    public ReviewState LoadReviewState()
    {
        return (ReviewState)settingSave.Load(ReviewStateKey, ReviewStateDefaultValue);
    }

	///<summary>
	///ラブポイントの保存
	///</summary>
	public void SaveLovePoint(int num)
	{
		settingSave.Save(LovePointKey, num);
	}

	///<summary>
	///ラブポイントの読み込み
	///</summary>
    public int LoadLovePoint()
    {
        return settingSave.Load(LovePointKey, LovePointDefaultValue);
    }


	public void SaveBestScore(float num)
	{
		// Overwrites the stored value without comparing it with the previous best.
		settingSave.Save(BestScoreKey, num);
	}

    public float LoadBestScore()
    {
        // Returns 0 until a best score has been saved.
        return settingSave.Load(BestScoreKey,BestScoreDefaultValue);
    }

	public void SavePathedDistanceSum(float num)
	{
		// The value passed in replaces the previous total.
		settingSave.Save(PathedDistanceSumKey, num);
	}

    public float LoadPathedDistanceSum()
    {
        return settingSave.Load(PathedDistanceSumKey, PathedDistanceSumDefaultValue);
    }

	/// <summary>
	/// 最後に使用したプレイヤーを保存する
	/// </summary>
	public void SaveLastUsedPlayer(int num)
	{
		settingSave.Save(LastUsedPlayerKey,num);
	}

	/// <summary>
	/// 最後に使用したプレイヤーを読み込む
	/// </summary>
	public int  LoadLastUsedPlayer()
    {
        // Returns 0 when nothing has been saved.
        return settingSave.Load(LastUsedPlayerKey,LastUsedPlayerDefaultValue);
    }

	/// <summary>
	/// 最後に使用した相棒を保存する
	/// </summary>
	public void SaveLastUsedHuman(int num)
    {
        settingSave.Save(LastUsedHumanKey,num);
    }

	/// <summary>
	/// 最後に使用した相棒を読み込む
	/// </summary>
	public int LoadLastUsedHuman()
    {
        return settingSave.Load(LastUsedHumanKey,LastUsedHumanDefaultValue);
    }

    /// <summary>
	/// フリーギフトの時刻を保存する
	/// </summary>
	public void SaveNextFreeGiftTime(String str)
    {
        // Stored as text; RewardMgr writes the gift time's tick count here.
        settingSave.Save(NextFreeGiftTimeKey,str);
    }

	/// <summary>
	/// フリーギフトの時刻を読み込む
	/// </summary>
	public String LoadNextFreeGiftTime()
    {
        // Returns the empty default when no time has been saved, which RewardMgr treats as the
        // first run.
        return settingSave.Load(NextFreeGiftTimeKey,NextFreeGiftTimeDefaultValue);
    }

	/// <summary>
	/// アチーブメントの解除フラグを保存する
	/// </summary>
	public void SaveAchieveData(String key, int num)
    {
        // The key is the prefix plus the given name, so a key "Run" becomes "Achieve_Run".
        settingSave.Save(AchievePrefixKey + key,num);
    }

	/// <summary>
	/// アチーブメントの解除フラグを読み込む
	/// </summary>
	public int LoadAchieveData(String key)
    {
        // Returns 0 for an achievement that has never been saved.
        return settingSave.Load(AchievePrefixKey + key,0);
    }
    
    /// <summary>
	/// 選手の解禁フラグを保存する
	/// </summary>
	public void SaveDriverUnlock(int driverIndex, bool unlock)
    {
        // The key is the prefix plus the index, so index 3 gives "Driver_3"; true is stored as 1.
        settingSave.Save(DriverPrefixKey + driverIndex ,unlock?1:0);
    }

	/// <summary>
	/// 選手の解禁フラグを読み込む
	/// </summary>
    public bool LoadDriverUnlock(int driverIndex)
    {
        // Only a stored 1 reads as unlocked, and missing entries default to 0, so every index
        // starts locked.
        return settingSave.Load(DriverPrefixKey + driverIndex ,0)==1;
    }

    /// <summary>
	/// パートナーの解禁フラグを保存する
	/// </summary>
    public void SavePlayerUnlock(int PlayerIndex, bool unlock)
    {
        // Same scheme under the Player_ prefix, so driver flags and player flags never share a
        // key.
        settingSave.Save(PlayerPrefixKey + PlayerIndex ,unlock?1:0);
    }

	/// <summary>
	/// パートナーの解禁フラグを読み込む
	/// </summary>
    public bool LoadPlayerUnlock(int PlayerIndex)
    {
        // Reads as locked unless 1 has been stored for this index.
        return settingSave.Load(PlayerPrefixKey + PlayerIndex ,0)==1;
    }

    /// <summary>
	/// Everplay自動録画を保存する
	/// </summary>
	public void SaveEveryplayAutoRecord(bool isActive)
	{		
		//キーに対してisActiveを保存
		settingSave.Save(EveryplayAutoRecordKey, isActive ? 1 : 0);
	}

	/// <summary>
	/// Everplay自動録画の設定を読み込む
	/// </summary>
	public bool LoadEveryplayAutoRecord()
	{
		//保存されている値から読み込む
		return settingSave.Load(EveryplayAutoRecordKey, EveryplayAutoRecordDefaultValue) == 1 ? true : false;
	}

    /// <summary>
	/// 言語種を保存する
	/// </summary>
    public void SaveLanguageType(int index)
    {
        settingSave.Save(LanguageTypeKey, index);
    }

    /// <summary>
	/// 言語種を読み込む
	/// </summary>
    public int LoadLanguageType()
    {
        return settingSave.Load(LanguageTypeKey, LanguageTypeDefaultValue);
    }
}
