using UnityEngine;

/// <summary>
/// What a parameter card shows of one bike or rider.
/// </summary>
[System.Serializable]
public class PlayerParamInfo
{
    public string Name;
    public Sprite Sprite;
    public Sprite LockedSprite;
    public bool Locked;
    public int Param1;
    public int Param2;
    public int Param3;
}
