using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Reads one int, the movie-gift switch, from the web setting file at start. Callers that ask
/// before it has come are answered when it comes.
/// </summary>
public class SettingFromWebMgr : ManagerBase<SettingFromWebMgr>
{
    private const string filePath = "http://203.0.113.10/RnD/DSS/";
    private const string fileName = "WebSetting";
    /// <summary>
    /// Given when the file can't be read, so the movie gift is not hidden.
    /// </summary>
    private const int defaultValue = 1;

    private bool isLoaded = false;
    private int settingValue;
    private List<Action<int>> pendingCallbacks = new List<Action<int>>();

    NKWWW nkwww;

    protected override void Start()
    {
        base.Start();

        // The tick count makes every URL unique so a cached file is not returned.
        nkwww = new NKWWW(filePath + fileName + "?c=" + DateTime.Now.Ticks, this);
        nkwww.Request(OnSuccess, OnFailed);
    }

    public void GetInt(Action<int> callback)
    {
        if (isLoaded)
        {
            callback(settingValue);
        }
        else
        {
            pendingCallbacks.Add(callback);
        }
    }

    private void OnSuccess(WWW www)
    {
        SetValue(int.Parse(www.text.Trim()));
    }

    private void OnFailed(string error)
    {
        Debug.Log("failed web setting " + error);
        SetValue(defaultValue);
    }

    private void SetValue(int num)
    {
        settingValue = num;
        isLoaded = true;

        foreach (Action<int> callback in pendingCallbacks)
        {
            callback(num);
        }
        pendingCallbacks.Clear();
    }
}
