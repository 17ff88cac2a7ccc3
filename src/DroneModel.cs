/*
 * Animates a drone model whose speed comes from a separate Player. Every frame the fans spin about
 * their local Y axis, and the rear guard tilts toward an angle derived from that player's speed.
 */
using UnityEngine;

public class DroneModel : MonoBehaviour
{
    [SerializeField]
    private GameObject[] fanModels;

    [SerializeField]
    private GameObject rearFanGuard;

    [SerializeField]
    private Player playerBike;
    
    private void Start()
    {}
    
    private void Update()
    {
        this.updateFanModel();
        this.udpateGuardTilt();
    }
    
    private void updateFanModel()
    {
        foreach(GameObject model in fanModels)
        {
            Vector3 angle = model.transform.localEulerAngles;
            // Scaling by deltaTime gives 211 degrees per second regardless of frame rate.
            angle.y += 211f * Time.deltaTime;
            model.transform.localEulerAngles = angle;
        }
    }
    
    private void udpateGuardTilt()
    {
        float speed = this.playerBike.GetPlayerSpeed();
        // Tilt is 3 degrees per unit of speed, clamped to 0–30, so speed 4 gives 12 and speed 15
        // gives 30. Each frame covers 10% of the remaining gap, so from 0 toward 30 the first
        // frame reaches 3.
        float tiltAngle = speed * 3f;
        tiltAngle = Mathf.Clamp(tiltAngle, 0f, 30f);
        Vector3 angle = this.rearFanGuard.transform.localEulerAngles;
        angle.x = Mathf.Lerp(angle.x, tiltAngle, 0.1f);
        this.rearFanGuard.transform.localEulerAngles = angle;
    }
}
