using UnityEngine;

/// <summary>
/// An object placed on the stage. StageMgr notes its pose at the start (Init) and puts it back at
/// the end of a run (End), and turns it off when the bike is far.
/// </summary>
public class StageObjectBase : MonoBehaviour
{
    private Vector3 initPos;
    private Quaternion initRot;

    public void Init()
    {
        this.initPos = this.transform.position;
        this.initRot = this.transform.rotation;
    }

    public void End()
    {
        this.transform.position = this.initPos;
        this.transform.rotation = this.initRot;
    }

    public virtual void OnEnableOnNear()
    {}

    public virtual void OnDisableOnFar()
    {}
}
