using UnityEngine;

/// <summary>
/// The bike or rider that the prize box unlocked, with the prefab to show.
/// </summary>
public class GatyaUnlockData
{
    public bool isBike;
    public GameObject bikePrefab;
    public GameObject humanPrefab;
}
