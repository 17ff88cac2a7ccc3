// Stands in for the Unity Ads SDK (UnityEngine.Advertisements): a rewarded video is always ready and is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static void Initialize(string appId, bool testMode = false)
        {
            Debug.Log("Advertisement.Initialize " + appId);
        }

        public static bool IsReady(string zoneId)
        {
            Debug.Log("Advertisement.IsReady " + zoneId);
            return true;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show " + zoneId);
            options.resultCallback(ShowResult.Finished);
        }
    }
}
