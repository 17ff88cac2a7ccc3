// Stand-in for the Everyplay video recording and sharing SDK: prints each call, no network.
using System;

public static class Everyplay
{
    public static void StartRecording()
    {
        Console.WriteLine("Everyplay.StartRecording");
    }

    public static void StopRecording()
    {
        Console.WriteLine("Everyplay.StopRecording");
    }

    public static void SetMetadata(string key, object val)
    {
        Console.WriteLine("Everyplay.SetMetadata(" + key + ", " + val + ")");
    }

    public static void ShowSharingModal()
    {
        Console.WriteLine("Everyplay.ShowSharingModal");
    }
}
