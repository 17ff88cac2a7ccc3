using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts achievements through AchieveData, reports unlocks to the platform and keeps the ones
/// unlocked in this run for the result direction.
/// </summary>
public class AchieveMgr : ManagerBase<AchieveMgr>
{
    [SerializeField]
    private TextAsset achieveDataCSV;

    private AchieveData achieveData;
    private List<AchieveUnlockData> currentUnlockList = new List<AchieveUnlockData>();

    protected override void Start()
    {
        base.Start();

        // SaveMgr is up by now; loading the saved counts also unlocks what earlier sessions
        // reached, which lands in currentUnlockList until the first run clears it.
        achieveData = new AchieveData();
        achieveData.Init(achieveDataCSV.text);
    }

    public void SetAchieveCnt(AchieveType type, float num)
    {
        achieveData.CheckUnLockAchieve(type, (int)num);
    }

    public void OnUnLockAchieve(AchieveUnlockData data)
    {
        currentUnlockList.Add(data);
        Social.ReportProgress(data.googlePlayID, 100, (success) =>
        {
            Debug.Log("report achieve " + data.googlePlayID + " " + success);
        });
    }

    public List<AchieveUnlockData> GetCurrentUnlockAchieve()
    {
        return currentUnlockList;
    }

    public void NavigateToAchieveUI()
    {
        Social.ShowAchievementsUI();
    }

    protected override void InitInGame()
    {
        base.InitInGame();
        currentUnlockList = new List<AchieveUnlockData>();
    }

    protected override void EndInGame()
    {
        base.EndInGame();
        achieveData.SaveAchieveCnt();
    }
}
