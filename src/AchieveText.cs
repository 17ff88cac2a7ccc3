/*
 * Shows one achievement name on the achievement result screen. StartAnim slides the label in from
 * the right while fading it in, and plays a sound when it lands. Only if the director has another
 * entry left does it then slide the label out to the left and ask the director for the next one.
 * Both motions are iTween value tweens from 0 to 1, and their onupdate handlers turn that value
 * into a position and an alpha, so they run on this same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchieveText : MonoBehaviour
{
    /// <summary>
    /// Local x offset at the start of the fade-in, eased down to 0 as the tween value reaches 1;
    /// for example, a value of 0.5 gives x = 50.
    /// </summary>
    const float startOffsetX = 100;
    const float endOffsetX = -100;

    const float fadeInTime = 0.3f;
    const float stayTime = 0.5f;
    const float fadeOutTime = 0.3f;

    [SerializeField]
    Text text = null;

    ResultDirectionAchieve director = null;

    public void SetText(string str)
    {
        this.text.text = str;
    }

    public void StartAnim(ResultDirectionAchieve director)
    {
        this.director = director;
        // Starts fully transparent so nothing shows before the first tween update.
        text.color = new Color(1, 1, 1, 0);
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "easetype", iTween.EaseType.easeInOutSine,
            "time", fadeInTime,
            "onupdate", "updateFadeIn",
            "oncomplete", "completeFadeIn"
            ));
        // With no next entry the fade-out is never scheduled, so the last label stays visible.
        if (director.HasNext())
        {
            // Scheduled now but delayed 0.8 s, so it begins 0.5 s after the 0.3 s fade-in ends.
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", fadeInTime,
                "delay", 0.8f,
                "easetype", iTween.EaseType.easeInOutSine,
                "onupdate", "updateFadeOut",
                "oncomplete", "completeFadeOut"
                ));
        }
    }

    private void updateFadeIn(float value)
    {
        Vector3 startOffset = Vector3.right * (startOffsetX * (1 - value));
        Color textColor = new Color(1, 1, 1, value);
        this.transform.localPosition = startOffset;
        this.text.color = textColor;
    }

    private void completeFadeIn()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.TITLE_DESIDE);
    }

    private void updateFadeOut(float value)
    {
        Vector3 endOffset = Vector3.right * (endOffsetX * value);
        Color textColor = new Color(1, 1, 1, 1 - value);
        this.transform.localPosition = endOffset;
        this.text.color = textColor;
    }

    private void completeFadeOut()
    {
        // Hands control back; the director destroys this label when it spawns the next one.
        this.director.StartNextTextAnim();
    }

}
