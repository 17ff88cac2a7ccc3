/*
 * Runs a gacha reveal as a small state machine. StartDirection shows the normal or gold box and
 * plays the fade-in. Screen taps and animation events move the state from In to Stay to Opening to
 * Opened, and breaking the box spawns the explosion and the prize. A gold draw unlocks a bike or
 * driver through PlayerMgr and shows it; a normal draw throws a free gift instead. The result
 * panel's GatyaSubPanel, found in Start, handles the UI fades and calls back OnEndUIFadeIn and
 * OnEndUIFadeOut. EndDirection destroys what was spawned and hides the scene.
 */
using UnityEngine;
using System.Collections;

public enum GatyaDirectionState
{
    In,
    Stay,
    Opening,
    Opened,
};

public class GatyaDirection : MonoBehaviour
{
    public GatyaDirectionState state
    {
        get;
        private set;
    }

    private GatyaSubPanel gatyaPanel;
    [SerializeField]
    private Transform explosionPos;
    [SerializeField]
    private GameObject bombPrefab;
    [SerializeField]
    private GameObject bombedBoxPrefab;
    [SerializeField]
    private GameObject bombedGoldBoxPrefab;
    private GameObject currentBomb;
    private GameObject currentBombedBox;
    [SerializeField]
    private GameObject box;
    [SerializeField]
    private GameObject normalBox;
    [SerializeField]
    private GameObject goldBox;
    /// <summary>
    /// Picks the broken-box prefab and the spawn coroutine in StartBreakBox.
    /// </summary>
    private bool currentDirectionIsGold;

    /// <summary>
    /// Set only on gold draws; on normal draws it keeps any earlier value and is not read.
    /// </summary>
    private GatyaUnlockData unlockData;
    [SerializeField]
    private Rigidbody chair;
    [SerializeField]
    private Transform chairSpawnPos;
    [SerializeField]
    private Transform bikeSpawnPos;

    [SerializeField]
    private GameObject freeGiftPrefab;
    private GameObject currentSpawnedGatyaItem;

    /// <summary>
    /// Seconds from the box break until the UI fade-in starts.
    /// </summary>
    private const float BombDuration = 1.5f;

    [SerializeField]
    private Animator anim;
    private int currentAnimState;

    void Start()
    {
        // The scene stays hidden until StartDirection. The panel gets this reference so it can
        // call back.
        gameObject.SetActive(false);
        gatyaPanel = GUIManagerEx.Instance.GetPanel<ResultPanel>().GetSubPanel(ResultSubPanelEnum.Gatya) as GatyaSubPanel;
        gatyaPanel.SetGatyaDirector(this);

        // Parks the chair far below the scene until a driver reveal needs it.
        chair.transform.position = Vector3.down * 100;
    }

    public void StartDirection(bool isGold)
    {
        gameObject.SetActive(true);
        StartFadeIn();

        currentDirectionIsGold = isGold;
        normalBox.SetActive(!isGold);
        goldBox.SetActive(isGold);

        if (isGold)
        {
            // The unlock happens as soon as the direction starts, before the box opens.
            unlockData = PlayerMgr.Instance.GetAndUnlockBikeOrDriver();
        }
    }

    public void EndDirection()
    {
        Destroy(currentBomb);
        Destroy(currentBombedBox);
        Destroy(currentSpawnedGatyaItem);
        // Puts the chair back in its parking spot so the next reveal starts clean.
        chair.transform.position = Vector3.down * 100;
        gatyaPanel.EndDirection();
        gameObject.SetActive(false);
    }


    #region 割れる箱

    public void OnEndFadeIn()
    {
        StartStay();
    }

    public void OnBreakBox()
    {
        StartBreakBox();
    }

    #endregion

    #region 画面タップ

    /// <summary>
    /// Taps during Opening do nothing. A tap during In skips straight to Stay, the same as the
    /// fade-in animation ending.
    /// </summary>
    public void OnTapScreen()
    {
        switch (state)
        {
            case GatyaDirectionState.In:
                StartStay();
                break;
            case GatyaDirectionState.Stay:
                StartOpen();
                break;
            case GatyaDirectionState.Opened:
                StartFadeOut();
                break;
            default:
                break;
        }
    }

    #endregion

    #region 状態移行

    private void StartFadeIn()
    {
        // The Animator's State integer is 0 for fade-in, 1 for stay and 2 for opening.
        SetAnimState(0);
        box.SetActive(true);
        SetState(GatyaDirectionState.In);
    }

    private void StartStay()
    {
        SetAnimState(1);
        SetState(GatyaDirectionState.Stay);
    }

    private void StartOpen()
    {
        SetAnimState(2);
        SetState(GatyaDirectionState.Opening);
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_GOGOGO);
    }

    private void StartFadeOut()
    {
        gatyaPanel.StartUIFadeOut();
    }

    public void OnEndUIFadeOut()
    {
        EndDirection();
    }

    #region 箱破壊

    /// <summary>
    /// Reached through OnBreakBox, which GatyaEventTrigger forwards from an animation event.
    /// </summary>
    private void StartBreakBox()
    {
        box.SetActive(false);

        SetState(GatyaDirectionState.Opening);

        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_BOMB_BIG);
        GameObject obj = currentDirectionIsGold ? bombedGoldBoxPrefab : bombedBoxPrefab;
        currentBombedBox = Instantiate(obj);
        currentBombedBox.transform.position = explosionPos.position;

        currentBomb = Instantiate(bombPrefab);
        currentBomb.transform.position = explosionPos.position;

        if (currentDirectionIsGold)
        {
            StartCoroutine(coroutineSetGatyaItem());
        }
        else
        {
            StartCoroutine(coroutineSetFreeGiftItem());
        }

        // The prize appears 0.75 s after the break, and the UI fade-in starts at 1.5 s; all three
        // coroutines start together.
        StartCoroutine(coroutineWaitBombEnd());
    }

    /// <summary>
    /// 大当たりの場合、プレイヤーをガチャ位置に配置する
    /// </summary>
    private IEnumerator coroutineSetGatyaItem()
    {
        yield return new WaitForSeconds(0.75f);
        // The bike is spawned at its own point; a driver is seated on the chair, which is moved
        // out of its parking spot first.
        if (unlockData.isBike)
        {
            currentSpawnedGatyaItem = Instantiate(unlockData.bikePrefab);
            Player bike = currentSpawnedGatyaItem.GetComponentInChildren<Player>();
            bike.InitGatya();
            bike.transform.position = bikeSpawnPos.transform.position;
            bike.transform.rotation = bikeSpawnPos.transform.rotation;
        }
        else
        {
            chair.transform.position = chairSpawnPos.transform.position;
            chair.transform.rotation = chairSpawnPos.transform.rotation;
            currentSpawnedGatyaItem = Instantiate(unlockData.humanPrefab);
            PlayerHuman human = currentSpawnedGatyaItem.GetComponentInChildren<PlayerHuman>();
            human.transform.position = chair.transform.position;
            human.transform.rotation = chair.transform.rotation;
            human.InitGatya(chair);
        }
    }

    private IEnumerator coroutineSetFreeGiftItem()
    {
        yield return new WaitForSeconds(0.75f);
        currentSpawnedGatyaItem = Instantiate(freeGiftPrefab);
        currentSpawnedGatyaItem.transform.position = bikeSpawnPos.transform.position;
        // A random whole-degree turn about Y, from 0 to 359.
        currentSpawnedGatyaItem.transform.Rotate(Vector3.up, Random.Range(0, 360));
    }

    private IEnumerator coroutineWaitBombEnd()
    {
        yield return new WaitForSeconds(BombDuration);
        gatyaPanel.StartUIFadeIn();
    }

    #endregion

    /// <summary>
    /// Only from Opened does a tap start the UI fade-out.
    /// </summary>
    public void OnEndUIFadeIn()
    {
        SetState(GatyaDirectionState.Opened);
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.RESULT_CLAP);
    }

    #endregion

    #region アニメ状態管理

    private void SetAnimState(int num)
    {
        anim.SetInteger("State", num);
    }

    #endregion

    #region 変数

    private void SetState(GatyaDirectionState nextState)
    {
        state = nextState;
    }

    #endregion
}
