// Stand-in for the Unity Analytics SDK: prints the start call, no network.
using System;

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        public static void StartSDK(string appId)
        {
            Console.WriteLine("UnityAnalytics.StartSDK(" + appId + ")");
        }
    }
}
