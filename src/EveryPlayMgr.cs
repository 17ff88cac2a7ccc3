using UnityEngine;

/// <summary>
/// Records runs with Everyplay when auto-record is on and opens its share modal.
/// </summary>
public class EveryPlayMgr : ManagerBase<EveryPlayMgr>
{
    public const string UserPageURL = "https://video.example/user";
    private const string DistanceMetaDataKey = "distance";

    public bool WillRecord
    {
        get
        {
            return SingletonMonoBehaviour<SaveMgr>.Instance.LoadEveryplayAutoRecord();
        }
    }

    public void StartRecording()
    {
        Everyplay.StartRecording();
    }

    protected override void EndInGame()
    {
        base.EndInGame();
        Everyplay.StopRecording();
    }

    public void SetDistanceMetaData(float distance)
    {
        Everyplay.SetMetadata(DistanceMetaDataKey, distance);
    }

    public void ShowShareModal()
    {
        Everyplay.ShowSharingModal();
    }
}
