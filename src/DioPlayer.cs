/*
 * Overrides the Player tire update. The front wheel turns by an angle scaled from local forward
 * velocity, and the rear wheel turns by a fixed angle on each call. IsWheelSpinReverse flips both,
 * and drift smoke updates last.
 */
using UnityEngine;

public class DioPlayer : Player
{
    protected override void updateTireModel()
    {
        Vector3 v = this.getRelativeVelocity();

        //Frend Tire
        if(this.frondWheelModel)
        {
            this.frondWheelModel.transform.Rotate(Vector3.up, -v.z * 2f * (this.IsWheelSpinReverse ? -1 : 1));
        }

        //Rear Tire
        if(this.rearWheelModel)
        {
            this.rearWheelModel.transform.Rotate(Vector3.up, -117.37f * (this.IsWheelSpinReverse ? -1 : 1));
        }

        this.updateDriftRearWheelSmoke();
    }
}
