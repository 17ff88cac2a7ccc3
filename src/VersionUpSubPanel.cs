/*
 * Version update prompt. Both answers close it through TitlePanel, and yes also opens the review
 * page through UtilityMgr.
 */
using UnityEngine;

public class VersionUpSubPanel : SubPanelBase
{
    public void OnPressYES()
    {
        this.closeSelf();
        SingletonMonoBehaviour<UtilityMgr>.Instance.NavigateReviewPage();
    }

    public void OnPressNo()
    {
        this.closeSelf();
    }

    void closeSelf()
    {
        // Goes through TitlePanel, so Main reopens and the click sound plays.
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().OnPressCloseSubPanelButton((int)TitlePanel.SubPanelEmum.VersionUp);
    }

}
