using UnityEngine;

/// <summary>
/// A spawn point for a car on the stage; the car drives along the point's forward at its speed.
/// </summary>
public class EnemyCarSpawnData : MonoBehaviour
{
    [SerializeField]
    private float speed;

    public float Speed
    {
        get{
            return speed;
        }
    }
}
