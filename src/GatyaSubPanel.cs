using UnityEngine;

/// <summary>
/// Result sub-panel over the prize box and free gift direction: starts the director, plays the UI
/// fades and goes back to the main sub-panel at the end.
/// </summary>
public class GatyaSubPanel : SubPanelBase
{
    [SerializeField]
    private Animator anim;

    private GatyaDirection director;
    private bool isGold;

    public void SetGatyaDirector(GatyaDirection director)
    {
        this.director = director;
    }

    public void SetCurrentDirectionType(bool isGold)
    {
        this.isGold = isGold;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        this.SetAnimState(0);
        this.director.StartDirection(this.isGold);
    }

    public void StartUIFadeIn()
    {
        this.SetAnimState(1);
    }

    public void StartUIFadeOut()
    {
        this.SetAnimState(2);
    }

    public void OnEndFadeIn()
    {
        this.director.OnEndUIFadeIn();
    }

    public void OnEndFadeOut()
    {
        this.director.OnEndUIFadeOut();
    }

    public void OnTapScreen()
    {
        this.director.OnTapScreen();
    }

    /// <summary>
    /// The free gift's points are given only once its direction has ended.
    /// </summary>
    public void EndDirection()
    {
        this.OnClose();
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OpenSubPanel((int)ResultSubPanelEnum.Main);

        if (!this.isGold)
        {
            SingletonMonoBehaviour<RewardMgr>.Instance.OnGetFreeGift();
        }
    }

    // Animator State values: 0 hidden, 1 fade in, 2 fade out.
    private void SetAnimState(int num)
    {
        this.anim.SetInteger("State", num);
    }
}
