/*
 * Receives animation events and forwards them. Two of them drive the GatyaDirection in director
 * (fade-in end and box break), and two play result sound effects.
 */
using UnityEngine;

public class GatyaEventTrigger : MonoBehaviour
{
    [SerializeField]
    private GatyaDirection director;

    #region アニメーションイベント

    public void OnEndFadeIn()
    {
        director.OnEndFadeIn();
    }

    public void OnOpenGatya()
    {
        director.OnBreakBox();
    }

    public void PlaneSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_PLANE);
    }

    public void HitBoxSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_HITBOX);
    }

    #endregion
}
