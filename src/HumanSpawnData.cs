using UnityEngine;

/// <summary>
/// A spawn point for a human on the stage; which model it shows is its type.
/// </summary>
public class HumanSpawnData : MonoBehaviour
{
    [SerializeField]
    private int humanType;

    public int HumanType
    {
        get{
            return humanType;
        }
    }
}
