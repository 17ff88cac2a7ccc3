// Stand-in for the GrowthPush push-notification SDK: prints each call, no network.
using System;

public static class GrowthPush
{
    public enum Environment
    {
        Development
    }

    public static void Initialize(int applicationId, string credentialId, Environment environment, bool debug, string senderId)
    {
        Console.WriteLine("GrowthPush.Initialize(" + applicationId + ", " + environment + ", debug " + debug + ")");
    }

    public static void TrackEvent(string name)
    {
        Console.WriteLine("GrowthPush.TrackEvent(" + name + ")");
    }

    public static void SetDeviceTags()
    {
        Console.WriteLine("GrowthPush.SetDeviceTags");
    }

    public static void ClearBadge()
    {
        Console.WriteLine("GrowthPush.ClearBadge");
    }
}
