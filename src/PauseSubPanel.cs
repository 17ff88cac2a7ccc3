/*
 * Pause menu. Opening it shows the menu; resume runs a countdown that swaps through the CountText
 * objects and then ends the pause; retry and give-up end the pause at once through the game and
 * player managers. The countdown tweens ignore time scale, which lets them run while the game is
 * paused. Each tween's oncomplete calls nextCount again until the count drops below zero.
 */
using UnityEngine;

public class PauseSubPanel : SubPanelBase
{
    /// <summary>
    /// The countdown starts at CountText[3], so the array needs at least four entries, shown from
    /// index 3 down to 0.
    /// </summary>
    private const int countStart = 3;

    [SerializeField]
    GameObject PauseParent = null;
    [SerializeField]
    GameObject CountDownParent = null;

    [SerializeField]
    GameObject[] CountText = null;

    int count = 0;
    GameObject currentCountObject = null;

    public override void OnOpen()
    {
        base.OnOpen();
        this.CountDownParent.SetActive(false);
        this.PauseParent.SetActive(true);
    }

    public void OnPressResumeButton()
    {
        this.InitCountDown();
        base.OnClickSound();
    }

    public void OnPressRetry()
    {
        // Closed and unpaused before the retry is requested.
        this.OnClose();
        SingletonMonoBehaviour<GameMgr>.Instance.EndPause();
        SingletonMonoBehaviour<GameMgr>.Instance.RetryInGame();
        base.OnClickSound();
    }

    public void OnPressGiveUP()
    {
        // Give-up is started before the pause ends.
        SingletonMonoBehaviour<PlayerMgr>.Instance.StartGiveup();
        base.OnClickSound();
        endPause();

    }

    private void endPause()
    {
        SingletonMonoBehaviour<GameMgr>.Instance.EndPause();
        this.OnClose();
    }

    #region カウントダウン

    private void InitCountDown()
    {
        this.PauseParent.SetActive(false);
        this.CountDownParent.SetActive(true);
        this.count = countStart;

        foreach (GameObject obj in this.CountText)
        {
            obj.SetActive(false);
        }

        this.nextCount();
    }

    private void nextCount()
    {
        if (this.count >= 0)
        {
            if (this.currentCountObject != null)
            {
                this.currentCountObject.SetActive(false);
            }
            // The count doubles as the array index, running 3, 2, 1, 0.
            this.currentCountObject = this.CountText[this.count];
            this.currentCountObject.SetActive(true);
            // Resets the scale to 1 before the tween starts, so the new number does not appear at
            // the previous end scale.
            this.updateCount(0);
            this.count--;
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", 0.8f,
                "easetype", iTween.EaseType.easeInOutSine,
                "ignoretimescale", true,
                "onupdate", "updateCount",
                "oncomplete", "nextCount"));
        }
        else
        {
            // Cleared so the next countdown does not hide a stale object.
            this.currentCountObject = null;
            this.endPause();
        }

    }


    private void updateCount(float val)
    {
        // Scale grows from 1 at the start to 1.7 at the end of each 0.8 s step.
        float a = 0.7f * val + 1;
        this.currentCountObject.transform.localScale = Vector3.one * a;
    }

    #endregion
}
