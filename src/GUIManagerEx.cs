using UnityEngine;

/// <summary>
/// Holds the screen panels and opens and closes them with the game flow.
/// </summary>
public class GUIManagerEx : ManagerBase<GUIManagerEx>
{
    [SerializeField]
    private GUIPanelBase[] panels = null;

    protected override void Awake()
    {
        base.Awake();
        // Every panel starts closed, before any Start, so the title can open whatever the order.
        foreach (GUIPanelBase panel in this.panels)
        {
            panel.gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();
        if (Debug.isDebugBuild)
        {
            this.GetPanel<DebugPanel>().OnOpen();
        }
    }

    /// <summary>
    /// The panel of type T, open or not.
    /// </summary>
    public T GetPanel<T>() where T : GUIPanelBase
    {
        foreach (GUIPanelBase panel in this.panels)
        {
            if (panel is T)
            {
                return (T)panel;
            }
        }
        return null;
    }

    public void Close(GUIPanelBase panel)
    {
        panel.OnClose();
    }

    protected override void InitTitle()
    {
        base.InitTitle();
        this.GetPanel<TitlePanel>().OnOpen();
    }

    protected override void EndTitle()
    {
        base.EndTitle();
        this.Close(this.GetPanel<TitlePanel>());
    }

    protected override void InitInGame()
    {
        base.InitInGame();
        // A retry in a run opens the open game panel again, which resets it.
        this.GetPanel<GamePanel>().OnOpen();
    }

    protected override void EndInGame()
    {
        base.EndInGame();
        this.Close(this.GetPanel<GamePanel>());
    }

    protected override void InitResult()
    {
        base.InitResult();
        this.GetPanel<ResultPanel>().OnOpen();
    }

    protected override void EndResult()
    {
        base.EndResult();
        this.Close(this.GetPanel<ResultPanel>());
    }
}
