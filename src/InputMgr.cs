using UnityEngine;
using System.Collections.Generic;

public enum InputKey
{
    Drift,
    Left,
    Right
}

/// <summary>
/// Holds the driving keys: GamePanel sets them each frame, the bike reads them.
/// </summary>
public class InputMgr : ManagerBase<InputMgr>
{
    private Dictionary<InputKey, bool> keys = new Dictionary<InputKey, bool>();

    public void SetKey(InputKey key, bool down)
    {
        this.keys[key] = down;
    }

    public bool GetKey(InputKey key)
    {
        bool down;
        this.keys.TryGetValue(key, out down);
        return down;
    }
}
