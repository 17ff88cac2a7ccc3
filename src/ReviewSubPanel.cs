/*
 * Review prompt whose three buttons each pass one SaveMgr.ReviewState to
 * ResultPanel.OnPressReviewButton and do nothing else themselves.
 */
using UnityEngine;

public class ReviewSubPanel : SubPanelBase
{
    public void OnPressDoReview()
    {
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressReviewButton(SaveMgr.ReviewState.Reviewed);
    }

    public void OnPressAskMeLator()
    {
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressReviewButton(SaveMgr.ReviewState.AskLater);
    }

    public void OnPressNeverAsk()
    {
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressReviewButton(SaveMgr.ReviewState.NeverAsk);
    }
}
