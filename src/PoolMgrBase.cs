using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps clones of one prefab: an inactive clone is reused before a new one is made.
/// </summary>
public class PoolMgrBase<TObj, TMgr> : ManagerBase<TMgr> where TObj : MonoBehaviour where TMgr : MonoBehaviour
{
    [SerializeField]
    private TObj prefab = null;

    private List<TObj> pool = new List<TObj>();

    public T Set<T>(Vector3 position, Quaternion rotation) where T : TObj
    {
        TObj obj = null;
        foreach (TObj pooled in this.pool)
        {
            if (pooled.gameObject.activeSelf == false)
            {
                obj = pooled;
                break;
            }
        }
        if (obj == null)
        {
            obj = Instantiate(this.prefab);
            this.pool.Add(obj);
        }
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.gameObject.SetActive(true);
        return (T)obj;
    }

    /// <summary>
    /// Deactivates the object; it stays in the pool for reuse.
    /// </summary>
    public void Remove(TObj obj)
    {
        obj.gameObject.SetActive(false);
    }
}
