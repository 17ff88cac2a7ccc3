using UnityEngine;

/// <summary>
/// The game-flow changes that GameMgr hands to every manager.
/// </summary>
public enum GameFlow
{
    InitTitle,
    EndTitle,
    InitInGame,
    EndInGame,
    InitResult,
    EndResult,
    InitRetry
}

/// <summary>
/// Lets GameMgr call the protected flow hooks of any manager.
/// </summary>
public interface IGameFlowReceiver
{
    void OnGameFlow(GameFlow flow);
}

/// <summary>
/// Base of every manager: registers itself with GameMgr in Awake and gets the game-flow hooks.
/// </summary>
public class ManagerBase<T> : SingletonMonoBehaviour<T>, IGameFlowReceiver where T : MonoBehaviour
{
    protected virtual void Awake()
    {
        // Registered here, as some managers override Start or Update without calling base.
        GameMgr.AddManager(this);
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void InitTitle()
    {
    }

    protected virtual void EndTitle()
    {
    }

    protected virtual void InitInGame()
    {
    }

    protected virtual void EndInGame()
    {
    }

    protected virtual void InitResult()
    {
    }

    protected virtual void EndResult()
    {
    }

    protected virtual void InitRetry()
    {
    }

    void IGameFlowReceiver.OnGameFlow(GameFlow flow)
    {
        switch (flow)
        {
            case GameFlow.InitTitle:
                this.InitTitle();
                break;
            case GameFlow.EndTitle:
                this.EndTitle();
                break;
            case GameFlow.InitInGame:
                this.InitInGame();
                break;
            case GameFlow.EndInGame:
                this.EndInGame();
                break;
            case GameFlow.InitResult:
                this.InitResult();
                break;
            case GameFlow.EndResult:
                this.EndResult();
                break;
            case GameFlow.InitRetry:
                this.InitRetry();
                break;
        }
    }
}
