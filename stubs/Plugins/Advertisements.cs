// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): a rewarded video is always ready and is watched to the end.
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
            Console.WriteLine("Advertisement.Initialize(" + appId + ")");
        }

        public static bool IsReady(string zoneId)
        {
            Console.WriteLine("Advertisement.IsReady(" + zoneId + ")");
            return true;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("Advertisement.Show(" + zoneId + ") Finished");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
