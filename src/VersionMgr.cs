/*
 * Checks at startup whether a newer build exists by fetching a short text file over HTTP. The
 * trimmed response is compared with the built-in version string. Any difference tells TitlePanel a
 * change was found, while a match, an error or a timeout reports no change.
 */
using UnityEngine;
using System;

public class VersionMgr : ManagerBase<VersionMgr>
{
    private const string filePath = "http://203.0.113.10/RnD/DSS/";
    private const string fileName = "AndroidVersion";
    
    protected string settingFileURL
    {
        get
        {
            // Appending the current tick count makes every request URL distinct, so a cached copy
            // is not served.
            return filePath + fileName + "?c=" + DateTime.Now.Ticks;
        }
    }
    
    private const string versionText = "1";
    private const int timeout = 2;
    private float responsAllowTime;

    NKWWW nkwww;
    
    protected override void Start()
    {
        base.Start();

        nkwww = new NKWWW(settingFileURL, this);
        // The timeout of 2 is handed to NKWWW; OnTimeout is the callback registered for it.
        nkwww.TimeOut = timeout;
        responsAllowTime = Time.time + timeout;
        nkwww.Request(OnSuccess, OnFailed, OnTimeout);
    }
    
    private void OnSuccess(WWW www)
    {
        string version = www.text.Trim();
        Debug.Log("new Version is " + version + " current:" + versionText);
        
        // This is plain string inequality, so an empty or differently formatted reply also counts
        // as a changed version.
        if(versionText != version)
        {
            this.OnVersionChanged();
        }
        else
        {
            this.NotVersionChange();
        }
    }
    
    private void OnFailed(string error)
    {
        Debug.Log("failed version check " + error);
        this.NotVersionChange();
    }
    
    private void OnTimeout()
    {
        Debug.Log("failed version check timeout");
        this.NotVersionChange();
    }
    
    private void OnVersionChanged()
    {
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().VersionCheckEnd(true);
    }
    
    private void NotVersionChange()
    {
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().VersionCheckEnd(false);
    }
}
