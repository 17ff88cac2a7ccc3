// Stands in for the Everyplay SDK (game video recording and sharing): prints each call.
using UnityEngine;

public static class Everyplay
{
    public static void StartRecording()
    {
        Debug.Log("Everyplay.StartRecording");
    }

    public static void StopRecording()
    {
        Debug.Log("Everyplay.StopRecording");
    }

    public static void SetMetadata(string key, object val)
    {
        Debug.Log("Everyplay.SetMetadata " + key + " " + val);
    }

    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay.ShowSharingModal");
    }
}
