/*
 * Achievement direction. StartDirection fetches the newly unlocked achievements. On reaching the
 * fixed state it spawns one AchieveText per achievement, one at a time, and each label calls
 * StartNextTextAnim when its fade-out ends. Each achievement shown adds its point times ten as
 * love points. On fade-out the entries not yet shown are granted without animation.
 */
using UnityEngine;
using System.Collections.Generic;


public class ResultDirectionAchieve : ResultDirectionBase
{
    [SerializeField]
    GameObject achievePos = null;

    [SerializeField]
    AchieveText achieveTextPrefab = null;

    List<AchieveUnlockData> unlockedAchieveList = null;

    /// <summary>
    /// Index of the next achievement to show; every entry before it has already been rewarded.
    /// </summary>
    int nextAchieveIndex = 0;

    AchieveText currentAchieveText = null;

    public override void StartDirection()
    {
        base.StartDirection();
        this.unlockedAchieveList = SingletonMonoBehaviour<AchieveMgr>.Instance.GetCurrentUnlockAchieve();
    }

    public override void SetFixedPosition()
    {
        base.SetFixedPosition();
        // Restarts from the first achievement each time the fixed state is entered.
        this.nextAchieveIndex = 0;
        this.StartNextTextAnim();
    }

    public override void OnFadeOutComplete()
    {
        base.OnFadeOutComplete();
        // The label still on screen is removed together with the direction.
        if (currentAchieveText != null)
        {
            Destroy(this.currentAchieveText.gameObject);
            this.currentAchieveText = null;
        }

        //残りの実績はアニメーションなし
        for (int i = this.nextAchieveIndex; i < this.unlockedAchieveList.Count; i++)
        {
            // Same reward as in StartNextTextAnim, for entries that were never shown; for example,
            // point 5 gives 50.
            SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint((this.unlockedAchieveList[i].point * 10));
        }
    }

    public void StartNextTextAnim()
    {
        // Ends the chain once all achievements have been shown.
        if (this.nextAchieveIndex >= this.unlockedAchieveList.Count)
            return;

        AchieveUnlockData data = this.unlockedAchieveList[this.nextAchieveIndex];
        // Advanced before the label starts, because AchieveText.StartAnim asks HasNext to decide
        // whether to schedule its fade-out.
        this.nextAchieveIndex++;
        this.startOneTextAnim(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(data.nameKey));
        SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint(data.point * 10);
    }

    public bool HasNext()
    {
        return this.nextAchieveIndex < this.unlockedAchieveList.Count;
    }

    private void startOneTextAnim(string textStr)
    {
        if (currentAchieveText != null)
        {
            Destroy(this.currentAchieveText.gameObject);
            this.currentAchieveText = null;
        }
        AchieveText achieve = Instantiate(this.achieveTextPrefab);
        // Parents the label without keeping its world position, then resets scale and position so
        // it sits exactly at achievePos.
        achieve.GetComponent<RectTransform>().SetParent(achievePos.transform, false);
        achieve.transform.localScale = Vector3.one;
        achieve.transform.localPosition = Vector3.zero;
        achieve.SetText(textStr);
        achieve.StartAnim(this);
        this.currentAchieveText = achieve;
    }

}
