/*
 * Tracks in-game driving distance and love points. During InGame, each physics step adds the
 * straight-line distance the player's body moved since the last step to both the run distance and
 * the lifetime sum, which feed achievements and the game panel. Love points are loaded from save
 * at run start and raised by pickups and rewards. At run end they grow by one per 10 units driven
 * and are saved. Run end also saves the distance sum and, 0.3 seconds later, stores the run
 * distance if it beats the saved best.
 */
using UnityEngine;
using System.Collections;

public class ScoreMgr : ManagerBase<ScoreMgr>
{
    private const float LovePointEveryDistance = 10f;

    /// <summary>
    /// Distance for the current run; InitInGame resets it to 0.
    /// </summary>
    public float PathedDistance { get; private set; }
    /// <summary>
    /// Lifetime distance, loaded from save in Start and saved in EndInGame.
    /// </summary>
    public float PathedDistanceSum { get; private set; }
    public int CurrentLovePoint { get; private set; }
    private Player player;
    private Vector3 lastPlayerPos = Vector3.zero;

    protected override void Start()
    {
        base.Start();
        this.PathedDistanceSum = SingletonMonoBehaviour<SaveMgr>.Instance.LoadPathedDistanceSum();
    }

    protected override void InitInGame()
    {
        base.InitInGame();
        this.PathedDistance = 0f;
        this.initLovePoint();
        // The player is fetched only after two end-of-frame waits; until then
        // updatePlayerPositionScore returns early and no distance is counted.
        StartCoroutine(coroutineLateGetPlayer());
    }

    IEnumerator coroutineLateGetPlayer()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.player = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer();
        // Seeding lastPlayerPos with the body's current position keeps the first measured step
        // from counting the distance from the origin.
        this.lastPlayerPos = player.GetBodyTransform().position;
    }

    protected override void EndInGame()
    {
        base.EndInGame();
        // Run points are added to the balance and saved before the distance sum is saved and the
        // result panel is filled.
        this.onEndCalcLovePoint();
        this.savePathedDistanceSum();
        SingletonMonoBehaviour<EveryPlayMgr>.Instance.SetDistanceMetaData(this.PathedDistance);
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetDistance(PathedDistance);
        StartCoroutine(coroutineSaveBestScoreLater());
    }

    IEnumerator coroutineSaveBestScoreLater()
    {
        // The best score is saved 0.3 seconds after the run ends. Until then, CheckBestScore()
        // without saving still compares against the previous best.
        yield return new WaitForSeconds(0.3f);
        this.CheckBestScore(true);
    }

    public void AddPathedDistance(float addNum)
    {
        this.PathedDistance += addNum;
        this.PathedDistanceSum += addNum;
        SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.DRIVE_DISTANCE_MAX, this.PathedDistance);
        SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.DRIVE_DISTANCE_SUM, this.PathedDistanceSum);
    }

    void FixedUpdate()
    {
        if(SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame)
        {
            this.updatePlayerPositionScore();
        }
    }

    void updatePlayerPositionScore()
    {
        if(this.player == null)
        {
            return;
        }
        Vector3 pos = this.player.GetBodyTransform().position;

        // Each step measures the straight chord from the last position, so a curve is summed as
        // many short segments.
        float dis = Vector3.Distance(pos, this.lastPlayerPos);
        this.lastPlayerPos = pos;
        this.AddPathedDistance(dis);
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetDistance(this.PathedDistance);
    }

    void initLovePoint()
    {
        this.CurrentLovePoint = SingletonMonoBehaviour<SaveMgr>.Instance.LoadLovePoint();
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetLovePoint(this.CurrentLovePoint);
    }

    public void OnGetLovePoint(int point)
    {
        // Pickups update only the display. The new balance is saved later by onEndCalcLovePoint,
        // PayLovePoint or OnRewardLovePoint.
        this.CurrentLovePoint += point;
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetLovePoint(this.CurrentLovePoint);
    }

    public void OnRewardLovePoint(int point)
    {
        Debug.Log("On Reward " + CurrentLovePoint + " " + point);
        this.CurrentLovePoint += point;
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetLovePoint(this.CurrentLovePoint, point);
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetGatyaButtonVisible();
        this.saveLovePoint(this.CurrentLovePoint);
    }

    void onEndCalcLovePoint()
    {
        int lovePoint = this.calcLovePoint();
        this.CurrentLovePoint += lovePoint;
        this.saveLovePoint(this.CurrentLovePoint);
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetLovePoint(this.CurrentLovePoint, 0);
    }

    int calcLovePoint()
    {
        // The cast truncates, so 257.8 units driven gives 25 points and anything under 10 gives 0.
        int point = (int) (this.PathedDistance /LovePointEveryDistance);
        return point;
    }

    void saveLovePoint(int point)
    {
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveLovePoint(point);
    }

    void savePathedDistanceSum()
    {
        SingletonMonoBehaviour<SaveMgr>.Instance.SavePathedDistanceSum(this.PathedDistanceSum);
    }

    public void PayLovePoint(int cost)
    {
        // The cost is subtracted and the balance saved straight away.
        this.CurrentLovePoint -= cost;
        this.saveLovePoint(this.CurrentLovePoint);
    }

    public bool CheckBestScore(bool save = false)
    {
        float prevBestScore = SingletonMonoBehaviour<SaveMgr>.Instance.LoadBestScore();
        // Only a strictly greater distance counts; matching the saved best returns false and saves
        // nothing.
        if(this.PathedDistance > prevBestScore)
        {
            if(save)
            {
                SingletonMonoBehaviour<SaveMgr>.Instance.SaveBestScore(this.PathedDistance);
            }
            return true;
        }
        return false;
    }

    public float GetBestScore()
    {
        return SingletonMonoBehaviour<SaveMgr>.Instance.LoadBestScore();
    }
}
