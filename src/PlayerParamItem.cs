/*
 * Card that displays one PlayerParamInfo. SetInfo stores the info, and ApplyInfo pushes the name,
 * thumbnail and three parameter values into the text, the image and the three ParamRedLight rows,
 * each set immediately. StartFlash runs an iTween from 0 to 1 over flashTime; its updates read
 * flashAlphaCurve to set the flash image alpha, and the image is hidden again at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerParamItem : MonoBehaviour
{
    [SerializeField]
    Image thumbnail = null;

    [SerializeField]
    Text nameText = null;
    [SerializeField]
    ParamRedLight speedLight = null;
    [SerializeField]
    ParamRedLight handlingLight = null;
    [SerializeField]
    ParamRedLight ridingLight = null;


    [SerializeField]
    Image flashImage = null;

    /// <summary>
    /// Length of the flash tween in seconds; the curve is sampled over its 0 to 1 progress.
    /// </summary>
    float flashTime = 1.6f;

    [SerializeField]
    AnimationCurve flashAlphaCurve = null;

    public PlayerParamInfo info;

    void Awake()
    {
        // The flash overlay stays hidden until StartFlash.
        this.flashImage.gameObject.SetActive(false);
    }

    public void SetInfo(PlayerParamInfo _info)
    {
        this.info = _info;
        // ApplyInfo can also be called on its own to redraw from the current info.
        this.ApplyInfo();
    }

    public void ApplyInfo()
    {
        this.SetName(info.Name);
        // Locked entries show LockedSprite instead of the normal sprite.
        this.SetThumbnail(info.Locked ? info.LockedSprite : info.Sprite);
        this.SetParam1(info.Param1);
        this.SetParam2(info.Param2);
        this.SetParam3(info.Param3);
    }

    public void SetThumbnail(Sprite sp)
    {
        this.thumbnail.sprite = sp;
    }

    public void SetName(string na)
    {
        this.nameText.text = na;
    }

    public void SetParam1(int num)
    {
        // Default arguments mean the lights change at once, without fading.
        this.speedLight.SetLight(num);
    }

    public void SetParam2(int num)
    {
        this.handlingLight.SetLight(num);
    }

    public void SetParam3(int num)
    {
        this.ridingLight.SetLight(num);
    }

    public void StartFlash()
    {
        this.flashImage.gameObject.SetActive(true);
        iTween.ValueTo(this.gameObject,
            iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", flashTime,
                "onupdate", "updateFlash",
                "oncomplete", "completeFlash"
                ));
    }

    private void updateFlash(float value)
    {
        // Alpha comes from the curve rather than the raw progress; at value 0.5 the alpha is
        // whatever the curve holds at 0.5.
        float val = flashAlphaCurve.Evaluate(value);
        flashImage.color = new Color(1, 1, 1, val);
    }

    private void completeFlash()
    {
        this.flashImage.gameObject.SetActive(false);
    }

}
