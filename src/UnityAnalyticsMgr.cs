/*
 * Starts the Unity Analytics SDK with a fixed project ID when this manager starts.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsMgr : ManagerBase<UnityAnalyticsMgr>
{
    protected override void Start()
    {
        UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
    }
}
