/*
 * Base for effects that hand themselves back to EffectMgr lifeTime seconds after Init starts the
 * timer. Subclasses override Init or OnDestroyEffect to add setup and teardown.
 */
using UnityEngine;
using System.Collections;

public class EffectBase : MonoBehaviour
{
    [SerializeField]
    protected float lifeTime = 1.0f;

    #region 初期化
    public virtual void Init()
    {
        StartCoroutine(DestroyAtEndOfLife());
    }
    #endregion

    //----------------------------------------------
    #region 消滅処理

    protected virtual IEnumerator DestroyAtEndOfLife()
    {
        yield return new WaitForSeconds(lifeTime);
        OnDestroyEffect();
    }

    /// <summary>
    /// エフェクトオブジェクトの消滅時に呼ばれる関数
    /// </summary>
    protected virtual void OnDestroyEffect()
    {
        // An effect that is already inactive when the timer ends is not passed to RemoveEffect.
        if (this.gameObject.activeSelf)
        {
            EffectMgr.Instance.RemoveEffect(this);
        }
    }
    #endregion
}
