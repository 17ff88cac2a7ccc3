/*
 * A Player that also animates its own fans and rear guard each frame after the base update. It
 * uses the same spin rate and speed-based tilt as DroneModel, but reads its own speed.
 */
using UnityEngine;

public class DronePlayer : Player
{
    [SerializeField]
    private GameObject[] fanModels;

    [SerializeField]
    private GameObject rearFanGuard;

    protected override void Update()
    {
        base.Update();

        this.updateFanModel();
        this.udpateGuardTilt();
    }

    private void updateFanModel()
    {
        foreach(GameObject model in fanModels)
        {
            Vector3 angle = model.transform.localEulerAngles;
            angle.y += 211f * Time.deltaTime;
            model.transform.localEulerAngles = angle;
        }
    }

    private void udpateGuardTilt()
    {
        float speed = this.GetPlayerSpeed();
        // Speed times 3 is clamped to 0–30 degrees, so speed 8 gives 24. The guard then moves a
        // tenth of the way there per frame, so the smoothing depends on frame rate.
        float tiltAngle = speed * 3f;
        tiltAngle = Mathf.Clamp(tiltAngle, 0f, 30f);
        Vector3 angle = this.rearFanGuard.transform.localEulerAngles;
        angle.x = Mathf.Lerp(angle.x, tiltAngle, 0.1f);
        this.rearFanGuard.transform.localEulerAngles = angle;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }
}
