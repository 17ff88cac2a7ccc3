/*
 * Handles the love point rewards shown on the result screen: a timed free gift, an optional
 * rewarded-movie gift, the gacha payment and the list of result animations. The next free gift
 * time is kept in freeGiftWillGetTime. It is loaded from SaveMgr at Start and rewritten with a new
 * random interval whenever the gift is taken. Update counts it down on the result panel only
 * during the Result state. InitInGame records the distance total at the start of a run so that
 * InitResult can compare it with the total afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RewardMgr : ManagerBase<RewardMgr>
{
	const int FreeGiftPoint = 200;
	
	/// <summary>
	/// Minutes to wait before the next free gift, one of which is drawn for each new wait.
	/// </summary>
	float[] FreeGiftIntervalMinutes = {15, 30, 60};
	
	const float MovieGiftPercent = 0.4f;
	const int MovieGiftPoint = 200;

	public const int GatyaCost = 1000;

	DateTime freeGiftWillGetTime;
	/// <summary>
	/// The seconds value last sent to the panel, so the panel is redrawn only when that value
	/// changes.
	/// </summary>
	int lastSecond = 0;
	
	float GameStartPathedDistanceSum;

	protected override void Start()
	{
		base.Start();

		initFreeGift();
	}
	
	protected override void InitInGame()
	{
		base.InitInGame();
		
		initResultDirection();
	}
	
	protected override void InitResult()
	{
		base.InitResult();

		setMovieGiftButtonVisible();
		
		checkAndStartDirection();
	}

	protected override void Update()
	{
	    // The countdown is pushed to the panel only while the result screen is active.
	    if(SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Result)
		{
		    updateFreeGift();
		}
	}

	void initFreeGift()
	{
		loadNextFreeGiftTime();
	}
	
	void updateFreeGift()
	{
	    var now = DateTime.Now;
	    var span = freeGiftWillGetTime - now;
	
	    // Sending only when the seconds field changes updates the panel about once per second
	    // instead of every frame. The minutes value folds in whole hours, so a span of 1 h 5 min
	    // 30 s shows as 65 and 30.
	    if(lastSecond != span.Seconds)
	    {
	        lastSecond = span.Seconds;
	        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetFreeGiftTime(span.Minutes + span.Hours*60, span.Seconds, span.Ticks);
	    }
	}
	
	// フリーギフト受け取り
	public void GetFreeGift()
	{
		// Taking the gift only restarts the timer; the points are granted separately by
		// OnGetFreeGift.
		saveNextFreeGiftTime();
	}
	
	// pauserを抜けた時に報酬を渡す
	public void OnGetFreeGift()
	{
		SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint(FreeGiftPoint);
	}
	
	void saveNextFreeGiftTime()
	{
	    // Random.Range with int bounds excludes the upper bound, so indices 0 to 2 give a wait of
	    // 15, 30 or 60 minutes.
	    freeGiftWillGetTime = DateTime.Now.AddMinutes(FreeGiftIntervalMinutes[UnityEngine.Random.Range(0,FreeGiftIntervalMinutes.Length)]);
        // Stored as the tick count in text form, which loadNextFreeGiftTime parses back.
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveNextFreeGiftTime(freeGiftWillGetTime.Ticks.ToString());
	}
	
	void loadNextFreeGiftTime()
	{
	    String strFreeGiftTime = SingletonMonoBehaviour<SaveMgr>.Instance.LoadNextFreeGiftTime();
	    
	    // When nothing has been saved yet, a fresh wait is started and saved instead of parsing.
	    if(strFreeGiftTime != String.Empty)
	    {
	        long freeTime;
	        // If parsing fails, freeTime is 0 and the time becomes DateTime.MinValue, which is
	        // already in the past.
	        long.TryParse(strFreeGiftTime, out freeTime);
    	    freeGiftWillGetTime = new DateTime(freeTime);
    	}
    	else
    	{
    	    saveNextFreeGiftTime();
    	}
	}

	public void DEBUG_UnlockFreeGiftButton()
	{
	    freeGiftWillGetTime = DateTime.Now;
	}
	
		
	// ムービーギフトボタンを出すかどうか
	void setMovieGiftButtonVisible()
	{
		bool visible;
		if(SingletonMonoBehaviour<AdMgr>.Instance.CanShowRewardMovie())
		{
			// Random.Range with float bounds can return either bound, so the button shows when the
			// roll is at most 0.4. This happens only when a reward movie can be shown.
			visible = UnityEngine.Random.Range(0.0f,1.0f) <= MovieGiftPercent;
		}
		else
		{
			visible = false;
		}
		
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetVisibleMovieGiftButton(visible);
	}

	public void ShowMovieGift()
	{
		SingletonMonoBehaviour<AdMgr>.Instance.ShowRewardMovie(OnCompleteMovieGift);
	}
	
	public void OnCompleteMovieGift(bool canReward)
	{
	    // Points are granted only when canReward is true, but the panel is notified in both cases.
	    if(canReward)
	    {
            SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint(MovieGiftPoint);
    	}
	    SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnEndMovieGift(canReward);
	}

	public void OnDoGatya()
	{
		SingletonMonoBehaviour<ScoreMgr>.Instance.PayLovePoint(GatyaCost);
	}

	void initResultDirection()
	{
		// Must run at the start of play, because checkAndStartDirection compares against this
		// value at the result.
		GameStartPathedDistanceSum = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;
	}

	void checkAndStartDirection()
	{
		var nowPathedDistanceSum = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;
		// The same GarekiMgr calculation runs on the distance before and after the run; a higher
		// count afterwards adds the Gareki animation.
		var GameStartGarekiNm = SingletonMonoBehaviour<GarekiMgr>.Instance.GetCalcGarekiDisableNm(GameStartPathedDistanceSum);
		var nowGarekiNm = SingletonMonoBehaviour<GarekiMgr>.Instance.GetCalcGarekiDisableNm(nowPathedDistanceSum);

		var resultDirectionTypeList = new List<ResultDirectionType>();

		Debug.Log("check ResultDirection");		
		if(GameStartGarekiNm < nowGarekiNm)
		{
			Debug.Log("Gareki Direction");
			resultDirectionTypeList.Add(ResultDirectionType.Gareki);
		}
		var achieveUnlockedList = SingletonMonoBehaviour<AchieveMgr>.Instance.GetCurrentUnlockAchieve();
		if(achieveUnlockedList.Count > 0)
		{
			Debug.Log("Achieve Direction");
			resultDirectionTypeList.Add(ResultDirectionType.Achieve);
		}
		if(SingletonMonoBehaviour<ScoreMgr>.Instance.CheckBestScore(false))
		{
			Debug.Log("BestScore Direction");
			resultDirectionTypeList.Add(ResultDirectionType.BestScore);		
		}

		// Animations are queued in the order Gareki, Achieve, BestScore, and nothing is queued
		// when none of them apply.
		if(resultDirectionTypeList.Count > 0)
		{	
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().EnQueueResultDirection(resultDirectionTypeList);
		}
	}
}
