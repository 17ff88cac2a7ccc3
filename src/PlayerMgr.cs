using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the last-used bike and rider for a run and keeps which ones are unlocked. Index 0 of each
/// is always free.
/// </summary>
public class PlayerMgr : ManagerBase<PlayerMgr>
{
    // One per PlayerParam row and one per HumanParam row, in the same order.
    [SerializeField]
    private Player[] playerPrefabs;
    [SerializeField]
    private PlayerHuman[] humanPrefabs;
    [SerializeField]
    private Transform startPoint;
    [SerializeField]
    private MinimapCamera minimapCameraPrefab;

    private Player player;
    private PlayerHuman human;
    private MinimapCamera minimapCamera;

    protected override void InitInGame()
    {
        base.InitInGame();

        int playerIndex = SingletonMonoBehaviour<SaveMgr>.Instance.LoadLastUsedPlayer();
        int humanIndex = SingletonMonoBehaviour<SaveMgr>.Instance.LoadLastUsedHuman();
        PlayerParamMgr paramMgr = SingletonMonoBehaviour<PlayerParamMgr>.Instance;

        this.player = Instantiate(this.playerPrefabs[playerIndex]);
        this.player.transform.position = this.startPoint.position;
        this.player.transform.rotation = this.startPoint.rotation;
        this.player.Init(paramMgr.GetPlayerParam(playerIndex), paramMgr.GetHumanParam(humanIndex));

        // The rider sits on the bike's body and moves with it.
        this.human = Instantiate(this.humanPrefabs[humanIndex]);
        this.human.transform.SetParent(this.player.GetBodyTransform(), false);

        this.minimapCamera = Instantiate(this.minimapCameraPrefab);
        this.minimapCamera.Init();
    }

    protected override void InitRetry()
    {
        base.InitRetry();
        this.removePlayer();
    }

    protected override void EndResult()
    {
        base.EndResult();
        this.removePlayer();
    }

    private void removePlayer()
    {
        // A retry from the results comes after EndResult has already removed them.
        if(this.player == null)
        {
            return;
        }
        this.minimapCamera.End();
        Destroy(this.human.gameObject);
        Destroy(this.player.gameObject);
        this.player = null;
    }

    public Player GetPlayer()
    {
        return this.player;
    }

    /// <summary>
    /// Whether target is within range of the bike's body. Always true while no bike is out.
    /// </summary>
    public bool IsInPlayer(Transform target, float range, bool ignoreY)
    {
        if(this.player == null)
        {
            return true;
        }
        Vector3 diff = target.position - this.player.GetBodyTransform().position;
        if(ignoreY)
        {
            diff.y = 0f;
        }
        return diff.magnitude <= range;
    }

    public void SetDriverUnlock(int index)
    {
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveDriverUnlock(index, true);
    }

    public void SetPlayerUnlock(int index)
    {
        SingletonMonoBehaviour<SaveMgr>.Instance.SavePlayerUnlock(index, true);
    }

    private bool isDriverUnlocked(int index)
    {
        return index == 0 || SingletonMonoBehaviour<SaveMgr>.Instance.LoadDriverUnlock(index);
    }

    private bool isPlayerUnlocked(int index)
    {
        return index == 0 || SingletonMonoBehaviour<SaveMgr>.Instance.LoadPlayerUnlock(index);
    }

    /// <summary>
    /// Unlocks a random locked bike or rider and returns it; any one when all are unlocked. Bikes are
    /// numbered first, then riders after them.
    /// </summary>
    public GatyaUnlockData GetAndUnlockBikeOrDriver()
    {
        int bikeNum = this.playerPrefabs.Length;
        List<int> lockedList = new List<int>();
        for(int i = 0; i < bikeNum; i++)
        {
            if(!this.isPlayerUnlocked(i))
            {
                lockedList.Add(i);
            }
        }
        for(int i = 0; i < this.humanPrefabs.Length; i++)
        {
            if(!this.isDriverUnlocked(i))
            {
                lockedList.Add(bikeNum + i);
            }
        }

        int pick = lockedList.Count > 0
            ? lockedList[Random.Range(0, lockedList.Count)]
            : Random.Range(0, bikeNum + this.humanPrefabs.Length);

        GatyaUnlockData data = new GatyaUnlockData();
        if(pick < bikeNum)
        {
            this.SetPlayerUnlock(pick);
            data.isBike = true;
            data.bikePrefab = this.playerPrefabs[pick].gameObject;
        }
        else
        {
            this.SetDriverUnlock(pick - bikeNum);
            data.isBike = false;
            data.humanPrefab = this.humanPrefabs[pick - bikeNum].gameObject;
        }
        return data;
    }

    public void PurchasedBikeOrDriver(string productID)
    {
        PlayerParamMgr paramMgr = SingletonMonoBehaviour<PlayerParamMgr>.Instance;
        for(int i = 0; i < paramMgr.GetPlayerParamCount(); i++)
        {
            if(paramMgr.GetPlayerParam(i).purchaseProductID == productID)
            {
                this.SetPlayerUnlock(i);
            }
        }
        for(int i = 0; i < paramMgr.GetHumanParamCount(); i++)
        {
            if(paramMgr.GetHumanParam(i).purchaseProductID == productID)
            {
                this.SetDriverUnlock(i);
            }
        }
    }

    public void StartGiveup()
    {
        SingletonMonoBehaviour<GameMgr>.Instance.OnEndGame();
    }

    public void DEBUG_FoceMovePlayer(float distance)
    {
        if(this.player)
        {
            Transform body = this.player.GetBodyTransform();
            body.position += body.forward * distance;
        }
    }
}
