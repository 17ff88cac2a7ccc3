using UnityEngine;

/// <summary>
/// Pool of effects; an effect hands itself back here at the end of its life.
/// </summary>
public class EffectMgr : PoolMgrBase<EffectBase, EffectMgr>
{
    public void RemoveEffect(EffectBase effect)
    {
        this.Remove(effect);
    }
}
