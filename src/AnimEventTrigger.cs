/*
 * Receives Animator animation events and forwards them. The two fade callbacks go to the assigned
 * result direction, which drives its state machine, and each of the other methods plays one result
 * sound effect through the sound manager.
 */
using UnityEngine;

public class AnimEventTrigger : MonoBehaviour
{

    [SerializeField]
    ResultDirectionBase directionBase = null;

    /// <summary>
    /// Only reaches ResultDirectionBase.OnFadeInComplete, which moves the direction to its fixed
    /// state.
    /// </summary>
    public void OnEndFadeInComplete()
    {
        this.directionBase.OnFadeInComplete();
    }

    public void OnFadeOutComplete()
    {
        this.directionBase.OnFadeOutComplete();
    }

    public void BanSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_BAN);
    }

    public void BombSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_BOMB);
    }

    public void ShuryuuDanSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_SHURYUU);
    }

    public void GogogoSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_GOGOGO);
    }
}
