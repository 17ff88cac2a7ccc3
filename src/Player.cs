using UnityEngine;

/// <summary>
/// The bike. Drives its body's Rigidbody each physics step from InputMgr's keys with the bike's and
/// the rider's CSV parameters.
/// </summary>
public class Player : MonoBehaviour
{
    // Turn rate in radians per second for each point of tiltTorque + sidePower.
    private const float TurnRatePerPower = 0.08f;
    // Share of the sideways speed kept each step while drifting; without drift it is all lost.
    private const float DriftSideKeep = 0.95f;

    [SerializeField]
    protected GameObject frondWheelModel;
    [SerializeField]
    protected GameObject rearWheelModel;
    [SerializeField]
    protected bool IsWheelSpinReverse;

    // The body tagged PlayerBody, which carries the Rigidbody.
    [SerializeField]
    private Rigidbody body;
    [SerializeField]
    private ParticleSystem rearWheelSmoke;

    private PlayerParam playerParam;
    private HumanParam humanParam;
    private bool isGatya;
    private bool isDrift;

    public void Init(PlayerParam playerParam, HumanParam humanParam)
    {
        this.playerParam = playerParam;
        this.humanParam = humanParam;
        this.body.mass = playerParam.bikeWeight + humanParam.playerWeight;
    }

    /// <summary>
    /// Shown in the prize box: it stands still and never drives.
    /// </summary>
    public void InitGatya()
    {
        this.isGatya = true;
        this.body.isKinematic = true;
    }

    protected virtual void Update()
    {
        this.updateTireModel();

        if(SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame)
        {
            SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetSpeed(this.GetPlayerSpeed());
        }
    }

    protected virtual void FixedUpdate()
    {
        if(this.isGatya || SingletonMonoBehaviour<GameMgr>.Instance.state != GameState.InGame)
        {
            this.isDrift = false;
            return;
        }

        InputMgr input = SingletonMonoBehaviour<InputMgr>.Instance;
        this.isDrift = input.GetKey(InputKey.Drift);

        // The tyres hold the bike to its heading; a drift lets most of the sideways speed go on.
        Vector3 v = this.getRelativeVelocity();
        v.x *= this.isDrift ? DriftSideKeep : 0f;
        this.body.velocity = this.body.transform.rotation * v;

        if(v.z < this.playerParam.maxSpeed)
        {
            // Never pushes past maxSpeed within one step.
            float accel = Mathf.Min(this.playerParam.forwardPower, (this.playerParam.maxSpeed - v.z) / Time.fixedDeltaTime);
            this.body.AddForce(this.body.transform.forward * accel, ForceMode.Acceleration);
        }

        float turn = 0f;
        if(input.GetKey(InputKey.Left))
        {
            turn -= 1f;
        }
        if(input.GetKey(InputKey.Right))
        {
            turn += 1f;
        }
        float turnRate = (this.playerParam.tiltTorque + this.humanParam.sidePower) * TurnRatePerPower;
        this.body.angularVelocity = Vector3.up * turn * turnRate;
    }

    protected virtual void updateTireModel()
    {
        Vector3 v = this.getRelativeVelocity();
        float angle = -v.z * 2f * (this.IsWheelSpinReverse ? -1 : 1);

        if(this.frondWheelModel)
        {
            this.frondWheelModel.transform.Rotate(Vector3.up, angle);
        }
        if(this.rearWheelModel)
        {
            this.rearWheelModel.transform.Rotate(Vector3.up, angle);
        }

        this.updateDriftRearWheelSmoke();
    }

    protected Vector3 getRelativeVelocity()
    {
        return Quaternion.Inverse(this.body.transform.rotation) * this.body.velocity;
    }

    protected void updateDriftRearWheelSmoke()
    {
        if(this.isDrift && !this.rearWheelSmoke.isPlaying)
        {
            this.rearWheelSmoke.Play();
        }
        else if(!this.isDrift && this.rearWheelSmoke.isPlaying)
        {
            this.rearWheelSmoke.Stop();
        }
    }

    public float GetPlayerSpeed()
    {
        return this.body.velocity.magnitude;
    }

    public Transform GetBodyTransform()
    {
        return this.body.transform;
    }
}
