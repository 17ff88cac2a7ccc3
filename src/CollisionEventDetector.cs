/*
 * Plays a 3D hit sound chosen by this object's own tag, at most once every 0.4 seconds. For a wood
 * box, the first hit by the player's body adds one to the wood-box punch achievement count. After
 * that, further hits are not counted until OnReset clears the flag.
 */
using UnityEngine;

public class CollisionEventDetector : MonoBehaviour
{
    private const float SoundIntervalTime = 0.4f;

    /// <summary>
    /// Earliest Time.time at which another collision is handled. A collision before this time is
    /// dropped entirely, including the achievement check.
    /// </summary>
    float NextAllowedSoundTime;
    private bool woodBoxPunched;

    #region 初期化処理

    public void OnReset()
    {
        woodBoxPunched = false;
    }

    #endregion

    #region イベント検知

    void OnCollisionEnter(Collision collision)
    {
        //連続で再生するとCPUが詰むので制限
        if (Time.time >= NextAllowedSoundTime)
        {
            NextAllowedSoundTime = Time.time + SoundIntervalTime;
        }
        else
        {
            return;
        }

        // The switch reads the tag of this object, not of the one it hit. Any other tag only moves
        // the timer forward.
        switch (tag)
        {
            case "StageObject_WoodBox":
                SetSound(Sound3DType.WoodHit);
                checkWoodPunchAchieve(collision);
                break;
            case "StageObject_Barrel":
                SetSound(Sound3DType.BarrelHit);
                break;
            case "StageObject_Fence":
                SetSound(Sound3DType.FenceHit);
                break;
            case "StageObject_Poll":
                SetSound(Sound3DType.PollHit);
                break;
            default:
                break;
        }
    }

    #endregion

    #region 内部処理

    private void SetSound(Sound3DType soundType)
    {
        SoundEffect3DMgr.Instance.SetSound(soundType, this.transform.position, null);
    }

    private void checkWoodPunchAchieve(Collision collision)
    {
        // Only a collider tagged PlayerBody counts, once per reset. It adds 1 to a cumulative
        // count.
        if (collision.gameObject.tag == "PlayerBody" && !woodBoxPunched)
        {
            woodBoxPunched = true;
            AchieveMgr.Instance.SetAchieveCnt(AchieveType.WOODBOX_PUNCH_CNT, 1);
        }
    }
    #endregion
}
