using UnityEngine;

/// <summary>
/// A human standing on the stage, spawned by StageMgr at a HumanSpawnData.
/// </summary>
public class Human : MonoBehaviour
{
    // One model per human type; only the spawn point's type is shown.
    [SerializeField]
    private GameObject[] models;

    public void SetHumanType(HumanSpawnData spawnData)
    {
        for(int i = 0; i < this.models.Length; i++)
        {
            this.models[i].SetActive(i == spawnData.HumanType);
        }
    }
}
