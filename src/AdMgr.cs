using UnityEngine;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// Rewarded movies through Unity Ads.
/// </summary>
public class AdMgr : ManagerBase<AdMgr>
{
    private const string GameID = "0000000";
    private const string RewardZoneID = "rewardedVideo";

    protected override void Start()
    {
        base.Start();
        Advertisement.Initialize(GameID);
    }

    public bool CanShowRewardMovie()
    {
        return Advertisement.IsReady(RewardZoneID);
    }

    /// <summary>
    /// The callback gets true only when the movie was watched to the end.
    /// </summary>
    public void ShowRewardMovie(Action<bool> callback)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (result) =>
        {
            callback(result == ShowResult.Finished);
        };
        Advertisement.Show(RewardZoneID, options);
    }
}
