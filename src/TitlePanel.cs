/*
 * Title screen. Tapping the panel starts the game, and buttons open sub panels indexed by
 * SubPanelEmum, with only one open at a time. lockAllButtons blocks input while a version check is
 * pending or the game is starting. The lock is set in Awake and cleared by VersionCheckEnd, either
 * when called from outside or after 2 s; a true result also opens the VersionUp sub panel.
 */
using UnityEngine;
using System.Collections;

public class TitlePanel : GUIPanel
{

    public enum SubPanelEmum
    {
        Main = 0,
        Achieve,
        Credit,
        Option,
        Driver,
        EveryPlay,
        VersionUp
    }

    private bool lockAllButtons = false;// 受付ロック
    [SerializeField]
    SubPanelBase[] subPanels = null;


    [SerializeField]
    GameObject everyPlayButton = null;
    [SerializeField]
    GameObject achievementButton = null;
    [SerializeField]
    GameObject quitGameButton = null;


    void Awake()
    {
        // Set here, so the first OnOpen always waits on the version check.
        this.lockAllButtons = true;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        this.initAllSubPanel();
        // Starts the timeout only while still locked, so reopening after the check skips it.
        if (this.lockAllButtons)
        {
            StartCoroutine(this.coroutineVersionCheckEnd());
        }
        this.initPCButtons();
    }

    void initPCButtons()
    {
        // The quit button is always hidden here.
        this.quitGameButton.SetActive(false);
    }


    // なにもしないと2秒で解除
    IEnumerator coroutineVersionCheckEnd()
    {
        yield return new WaitForSeconds(2f);
        // Skipped when VersionCheckEnd has already run.
        if (this.lockAllButtons)
        {
            this.VersionCheckEnd(false);
        }
    }

    public void VersionCheckEnd(bool versionChanged)
    {
        if (versionChanged)
        {
            // Must be cleared first, because OnPressSubPanelOpenButton returns early while locked.
            this.lockAllButtons = false;
            this.OnPressSubPanelOpenButton((int)SubPanelEmum.VersionUp);
        }
        else
        {
            this.lockAllButtons = false;
        }
    }

    public void OnTapTitlePanel()
    {
        if (this.lockAllButtons) return;
        base.OnClickSound();
        // Locks input so a double tap cannot start the game twice.
        this.lockAllButtons = true;
        StartCoroutine(this.coroutineStartGameLater());
    }

    IEnumerator coroutineStartGameLater()
    {
        if (SingletonMonoBehaviour<EveryPlayMgr>.Instance.WillRecord)
        {
            SingletonMonoBehaviour<EveryPlayMgr>.Instance.StartRecording();
            // Waits 0.5 s after recording starts before the game begins.
            yield return new WaitForSeconds(0.5f);
        }
        this.lockAllButtons = false;
        SingletonMonoBehaviour<GameMgr>.Instance.OnInitGame();
    }

    public void OnPressAchieveButton()
    {
        SingletonMonoBehaviour<AchieveMgr>.Instance.NavigateToAchieveUI();
    }

    public void OnPressQuitGame()
    {
        SingletonMonoBehaviour<GameMgr>.Instance.QuitGame();
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    void initAllSubPanel()
    {
        foreach (SubPanelBase panel in this.subPanels)
        {
            panel.OnOpenParentPanel();
        }
        SubPanelBase main = this.subPanels[(int)SubPanelEmum.Main];
        main.OnOpen();
    }

    public SubPanelBase GetSubPanel(SubPanelEmum subPanelType)
    {
        return this.subPanels[(int)subPanelType];
    }

    public void OnPressSubPanelOpenButton(int id)
    {
        if (this.lockAllButtons)
            return;
        // Opens the target before closing the others; the i != id check keeps the target from
        // being closed again.
        this.subPanels[id].OnOpen();
        for (int i = 0; i < this.subPanels.Length; i++)
        {
            if (i != id && this.subPanels[i].IsOpen)
            {
                this.subPanels[i].OnClose();
            }
        }
        base.OnClickSound();
    }

    public void OnPressCloseSubPanelButton(int id)
    {
        if (this.lockAllButtons)
            return;
        this.subPanels[id].OnClose();
        this.subPanels[id].gameObject.SetActive(false);

        // Closing any sub panel always returns to Main.
        SubPanelBase main = this.subPanels[(int)SubPanelEmum.Main];
        main.OnOpen();
        base.OnClickSound();
    }


}
