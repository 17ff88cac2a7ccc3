using UnityEngine;

/// <summary>
/// Rubble on the stage that clears as the lifetime driven distance (ScoreMgr.PathedDistanceSum)
/// grows. The list is in ascending order of disableDistance.
/// </summary>
public class GarekiMgr : ManagerBase<GarekiMgr>
{
    [SerializeField]
    private GarekiData[] garekiList;

    protected override void InitTitle()
    {
        base.InitTitle();
        this.updateGarekiActive();
    }

    protected override void InitInGame()
    {
        base.InitInGame();
        this.updateGarekiActive();
    }

    private void updateGarekiActive()
    {
        float sum = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;
        foreach(GarekiData gareki in this.garekiList)
        {
            gareki.obj.SetActive(sum < gareki.disableDistance);
        }
    }

    /// <summary>
    /// How many rubble objects have cleared at the given lifetime distance.
    /// </summary>
    public int GetCalcGarekiDisableNm(float pathedDistanceSum)
    {
        int num = 0;
        foreach(GarekiData gareki in this.garekiList)
        {
            if(pathedDistanceSum >= gareki.disableDistance)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Distance left until the next rubble clears; 0 when all have cleared.
    /// </summary>
    public float GetDistanceRemain()
    {
        float sum = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;
        foreach(GarekiData gareki in this.garekiList)
        {
            if(sum < gareki.disableDistance)
            {
                return gareki.disableDistance - sum;
            }
        }
        return 0f;
    }
}

[System.Serializable]
public class GarekiData
{
    public GameObject obj;
    public float disableDistance;
}
