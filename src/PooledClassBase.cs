using UnityEngine;

/// <summary>
/// Base of objects kept in a PoolMgrBase pool.
/// </summary>
public class PooledClassBase : MonoBehaviour
{
    protected virtual void Awake()
    {
    }
}
