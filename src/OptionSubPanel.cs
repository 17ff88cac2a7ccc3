/*
 * Option screen holding child sub panels indexed by OptionSubPanelEnum. Opening it resets every
 * child to hidden and then shows Main, and the public open and close methods let the children
 * switch between one another.
 */
using UnityEngine;

public class OptionSubPanel : SubPanelBase
{
    public enum OptionSubPanelEnum
    {
        Main = 0,
        SerialID,
        Credit
    }

    [SerializeField]
    SubPanelBase[] subPanels = null;

    public override void OnOpen()
    {
        base.OnOpen();
        this.initSubPanls();
    }

    void initSubPanls()
    {
        foreach (SubPanelBase panel in this.subPanels)
        {
            panel.OnOpenParentPanel();
        }
        // Must run after the reset loop, which deactivates every child including Main.
        this.OpenSubPanel((int)OptionSubPanelEnum.Main);
    }

    public void OpenSubPanel(int index)
    {
        SubPanelBase panel = this.subPanels[index];
        panel.OnOpen();
    }

    public void CloseSubPanel(int index)
    {
        SubPanelBase panel = this.subPanels[index];
        panel.OnClose();
    }


}
