using UnityEngine;
using System;

public class UtilityMgr : ManagerBase<UtilityMgr>
{
    private const string StoreURLAndroid = "market://details?id=com.example.drivegame";
    private const string StoreURLiOS = "https://apps.example/app/id000000000";
    
    public void NavigateReviewPage()
    {
        string url = string.Empty;
        #if UNITY_IOS
        url = StoreURLiOS;
        #elif UNITY_ANDROID
        url = StoreURLAndroid;
        #endif
        Application.OpenURL(url);
    }

    public void NavigateEveryplayPage()
    {
        Application.OpenURL(EveryPlayMgr.UserPageURL);
    }

    public string GetSNSURL()
    {
        string returnURL = string.Empty;

        returnURL += StoreURLAndroid;
        returnURL += " ";
        returnURL += StoreURLiOS;

        return returnURL;
    }

    protected override void EndResult()
    {
        base.EndResult();

        try
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        catch(Exception)
        {}
    }
}
