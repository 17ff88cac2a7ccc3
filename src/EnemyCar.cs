using UnityEngine;

/// <summary>
/// A car on the stage that drives straight ahead on its Rigidbody. It stops while far from the
/// bike and drives on when near again.
/// </summary>
public class EnemyCar : MonoBehaviour
{
    private float speed;

    public void Init(EnemyCarSpawnData spawnData)
    {
        this.speed = spawnData.Speed;
        this.drive();
    }

    public void OnEnableOnNear()
    {
        this.drive();
    }

    public void OnDisableOnFar()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    private void drive()
    {
        GetComponent<Rigidbody>().velocity = this.transform.forward * this.speed;
    }
}
