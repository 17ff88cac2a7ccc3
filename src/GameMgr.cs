using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum GameState
{
    Title,
    InGame,
    Result
}

/// <summary>
/// The start of the game: runs the title, a run and the result by calling the flow hooks of every
/// manager, in the order they woke.
/// </summary>
public class GameMgr : ManagerBase<GameMgr>
{
    /// <summary>
    /// ScreenShotMgr writes the shot after two ends of frame; three frames later it is there.
    /// </summary>
    private const int ScreenShotWaitFrame = 3;

    private static List<MonoBehaviour> managers = new List<MonoBehaviour>();

    public GameState state { get; private set; }

    private bool isPause = false;

    public static void AddManager(MonoBehaviour manager)
    {
        managers.Add(manager);
    }

    protected override void Start()
    {
        base.Start();
        this.state = GameState.Title;
        this.callFlow(GameFlow.InitTitle);
    }

    private void callFlow(GameFlow flow)
    {
        // Managers destroyed since they registered are dropped.
        managers.RemoveAll(manager => manager == null);
        for (int i = 0; i < managers.Count; i++)
        {
            ((IGameFlowReceiver)managers[i]).OnGameFlow(flow);
        }
    }

    /// <summary>
    /// Title tapped: a run starts.
    /// </summary>
    public void OnInitGame()
    {
        this.callFlow(GameFlow.EndTitle);
        this.state = GameState.InGame;
        this.callFlow(GameFlow.InitInGame);
    }

    /// <summary>
    /// End of a run: takes the screenshot, then shows the result once it is written.
    /// </summary>
    public void OnEndGame()
    {
        SingletonMonoBehaviour<ScreenShotMgr>.Instance.TakeAndSetScreenShot();
        StartCoroutine(this.coroutineEndGameLater());
    }

    IEnumerator coroutineEndGameLater()
    {
        // Frames, not seconds: the time scale may still be 0 from the pause.
        for (int i = 0; i < ScreenShotWaitFrame; i++)
        {
            yield return null;
        }
        this.callFlow(GameFlow.EndInGame);
        SingletonMonoBehaviour<SaveMgr>.Instance.CountUpAndSavePlayCount();
        this.state = GameState.Result;
        this.callFlow(GameFlow.InitResult);
    }

    /// <summary>
    /// Result to title.
    /// </summary>
    public void OnInitTitle()
    {
        this.callFlow(GameFlow.EndResult);
        this.state = GameState.Title;
        this.callFlow(GameFlow.InitTitle);
    }

    /// <summary>
    /// Retry from the result: a fresh run.
    /// </summary>
    public void RetryResult()
    {
        this.callFlow(GameFlow.EndResult);
        this.state = GameState.InGame;
        this.callFlow(GameFlow.InitRetry);
        this.callFlow(GameFlow.InitInGame);
    }

    /// <summary>
    /// Retry during a run: a fresh run without a result.
    /// </summary>
    public void RetryInGame()
    {
        this.callFlow(GameFlow.InitRetry);
        this.callFlow(GameFlow.InitInGame);
    }

    public bool CheckCanPause()
    {
        return this.state == GameState.InGame && this.isPause == false;
    }

    public void StartPause()
    {
        this.isPause = true;
        Time.timeScale = 0f;
    }

    public void EndPause()
    {
        this.isPause = false;
        Time.timeScale = 1f;
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
