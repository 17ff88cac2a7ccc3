/*
 * Loads achievement definitions from CSV text, groups them by AchieveType, and keeps a running
 * progress value per type that decides when each definition unlocks. Init must run first:
 * ParseAchieveDataFromCSV builds achieveDataDic, then LoadAchieveCnt reads each type's saved value
 * and passes it through CheckUnLockAchieve, so entries earned earlier are flagged unlocked again
 * and sent to AchieveMgr at startup. Later progress also goes through CheckUnLockAchieve, which
 * updates the count with addOrMaxAchieveCnt and returns the newly unlocked entries. SaveAchieveCnt
 * writes the counts back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchieveData
{
    /// <summary>
    /// Definitions per type in CSV row order; the first entry of each list decides, through its
    /// compareMax, how the whole type accumulates.
    /// </summary>
    private Dictionary<AchieveType, List<AchieveUnlockData>> achieveDataDic;
    /// <summary>
    /// Current progress per type. Only types that appear in the CSV get an entry, so a lookup for
    /// any other type throws KeyNotFoundException.
    /// </summary>
    private Dictionary<AchieveType, int> achieveDataCnt;

    public AchieveData()
    {

    }

    public void Init(string text)
    {
        ParseAchieveDataFromCSV(text);
        LoadAchieveCnt();
    }


    #region データの読み込み


    private void ParseAchieveDataFromCSV(string text)
    {
        List<List<string>> grid = ReadCSV2Grid(text);
        achieveDataDic = new Dictionary<AchieveType, List<AchieveUnlockData>>();

        for (int i = 0; i < grid.Count; i++)
        {
            List<string> list = grid[i];

            // Columns 0 to 8 are number, two store IDs, type name, threshold, mode flag, name key,
            // explanation and points. A cell that int.Parse or Enum.Parse rejects throws and stops
            // the whole load.
            int achieveNo = int.Parse(list[0]);
            string googlePlayID = list[1];
            string appStoreID = list[2];
            AchieveType type = (AchieveType)Enum.Parse(typeof(AchieveType), list[3]);
            int unlockNum = int.Parse(list[4]);
            // A mode cell of exactly 1 selects max mode; any other integer makes the type
            // cumulative.
            bool compareMax = int.Parse(list[5]) == 1;
            string nameKey = list[6];
            string explain = list[7];
            int point = int.Parse(list[8]);

            AchieveUnlockData unlockData = new AchieveUnlockData();

            // Rows of the same type are appended in file order, and a repeated number becomes a
            // separate entry.
            if (achieveDataDic.ContainsKey(type))
            {
                List<AchieveUnlockData> listData = achieveDataDic[type];
                listData.Add(unlockData);
            }
            else
            {
                List<AchieveUnlockData> listData = new List<AchieveUnlockData>();
                achieveDataDic.Add(type, listData);
                listData.Add(unlockData);
            }

            // The fields are filled after the object is added; the list holds the same reference,
            // so the values still show up there.
            unlockData.no = achieveNo;
            unlockData.googlePlayID = googlePlayID;
            unlockData.appStoreID = appStoreID;
            unlockData.type = type;
            unlockData.unlockNum = unlockNum;
            unlockData.compareMax = compareMax;
            unlockData.nameKey = nameKey;
            unlockData.explain = explain;
            unlockData.point = point;
        }
    }

    #endregion

    #region 実績データ解除関係

    /// <summary>
    /// セーブデータからアチーブメントのタイプごとの値を読み込んで保持
    /// </summary>
    private void LoadAchieveCnt()
    {
        achieveDataCnt = new Dictionary<AchieveType, int>();

        foreach (AchieveType type in achieveDataDic.Keys)
        {
            int achieveData = SaveMgr.Instance.LoadAchieveData(type.ToString());
            // The count starts at zero and the saved value is then applied as input. For a
            // cumulative type 0 + 7 gives 7, and in max mode Max(7, 0) also gives 7, so either way
            // the saved value is restored.
            achieveDataCnt.Add(type, 0);

            CheckUnLockAchieve(type, achieveData);
        }
    }

    /// <summary>
    /// 現在アチーブメントのタイプごとの値をセーブする
    /// </summary>
    public void SaveAchieveCnt()
    {
        foreach (KeyValuePair<AchieveType, int> pair in achieveDataCnt)
        {
            // Saves under the enum name, the same key LoadAchieveCnt reads.
            SaveMgr.Instance.SaveAchieveData(pair.Key.ToString(), pair.Value);
        }
    }

    /// <summary>
    /// アチーブメントのチェック
    /// 現在の達成値と入力引数から解除の条件かを判定する
    /// </summary>
    /// <param name="type">チェック対象のアチーブメントタイプ</param>
    /// <param name="num">入力の達成値</param>
    /// <returns>アンロックした際のデータ</returns>
    public List<AchieveUnlockData> CheckUnLockAchieve(AchieveType type, int num)
    {
        List<AchieveUnlockData> achieveDataLine = getAchieveDataLine(type);
        int nowCnt = addOrMaxAchieveCnt(type, num);
        List<AchieveUnlockData> UnlockList = new List<AchieveUnlockData>();

        foreach (AchieveUnlockData data in achieveDataLine)
        {
            // An entry unlocks once the count reaches its threshold. With thresholds 10, 50 and
            // 100 and the count rising from 40 to 60, only the 50 entry is returned; the 10 entry
            // unlocked when the count first reached 10.
            if (!data.unLocked && data.unlockNum <= nowCnt)
            {
                OnUnLockAchieve(data);

                UnlockList.Add(data);
            }
        }

        // The list is empty when nothing new unlocked.
        return UnlockList;
    }

    /// <summary>
    /// アチーブメントの解除処理
    /// </summary>
    /// <param name="achieveData">解除対象のアチーブメントのデータ</param>
    private void OnUnLockAchieve(AchieveUnlockData achieveData)
    {
        // The flag is set first, so later checks skip this entry and never report it twice.
        achieveData.unLocked = true;
        Debug.Log("UNLOCK ACHEVE " + achieveData.nameKey);
        AchieveMgr.Instance.OnUnLockAchieve(achieveData);
    }

    #endregion

    #region 内部処理

    private List<List<string>> ReadCSV2Grid(string csvString)
    {
        string[,] grid = CSVReader.SplitCsvGrid(csvString);
        List<List<string>> gridList = new List<List<string>>();

        // The grid is indexed [column, row]. The row loop starts at 1, skipping the first row, and
        // both loops stop below GetUpperBound, so the highest index in each dimension is not read.
        for (int y = 1; y < grid.GetUpperBound(1); y++)
        {
            List<string> list = new List<string>();

            for (int x = 0; x < grid.GetUpperBound(0); x++)
            {
                list.Add(grid[x, y]);
            }

            gridList.Add(list);
        }

        return gridList;
    }

    private List<AchieveUnlockData> getAchieveDataLine(AchieveType type)
    {
        List<AchieveUnlockData> achieveDataLine = achieveDataDic[type];

        return achieveDataLine;
    }

    /// <summary>
    /// 入力値と現在保存されている値からチェック値を算出
    /// 「累計」系統は足した値が、「最大値」の場合は大きい値を以降チェック値とする
    /// </summary>
    /// <param name="type">対象のアチーブメントの種類</param>
    /// <param name="num">入力値</param>
    /// <returns>更新されたチェック値</returns>
    private int addOrMaxAchieveCnt(AchieveType type, int num)
    {
        List<AchieveUnlockData> achieveDataLine = getAchieveDataLine(type);
        int cnt = achieveDataCnt[type];

        // The list is never empty here, because a type only enters the dictionary together with a
        // row.
        if (!achieveDataLine[0].compareMax)
        {
            // With a stored 3 and an input of 2, a cumulative type becomes 5, while a max-mode
            // type stays at 3.
            cnt += num;
        }
        else
        {
            cnt = Mathf.Max(num, cnt);
        }

        achieveDataCnt[type] = cnt;

        return cnt;
    }

    #endregion
}

[Serializable]
public class AchieveUnlockData
{
    public int no;
    public AchieveType type;
    public string googlePlayID;
    public string appStoreID;
    public int unlockNum;
    public bool compareMax;
    public string nameKey;
    public string explain;
    public int point;

    public bool unLocked;
}
