using UnityEngine;

/// <summary>
/// The rider. In a run PlayerMgr seats it on the bike's body; in the prize box it sits on the chair.
/// </summary>
public class PlayerHuman : MonoBehaviour
{
    public void InitGatya(Rigidbody chair)
    {
        this.transform.position = chair.transform.position;
        this.transform.rotation = chair.transform.rotation;
    }
}
