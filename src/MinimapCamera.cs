/*
 * Follows the player fetched by Init. Each frame the camera eases 30% of the way toward the
 * player's position and 10% toward its rotation, keeping only the yaw.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour
{
    private Player player;
    
    public void Init()
    {
        this.player = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer();
    }
    
    public void End()
    {
        Destroy(this.gameObject);
    }

    
    private void Update()
    {
        // The camera stays put until Init has fetched the player.
        if(this.player == null)
        {
            return;
        }

        this.transform.position = Vector3.Lerp(this.transform.position, this.player.transform.position, 0.3f);

        Quaternion rot = this.transform.rotation;
        rot = Quaternion.Lerp(rot, this.player.transform.rotation, 0.1f);
        Vector3 euler = rot.eulerAngles;
        // Pitch and roll are zeroed so the view turns only about the vertical axis.
        euler.x = 0;
        euler.z = 0;
        this.transform.eulerAngles = euler;
    }
}
