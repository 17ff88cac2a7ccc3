/*
 * Captures the screen to a PNG file and keeps the captured texture for the result panel. A capture
 * request frees the previous texture and waits two end-of-frame points. It then reads the whole
 * screen into an RGB texture, writes it as PNG and passes the file path to an optional callback.
 * When the result screen starts, the latest texture, if any, is handed to ResultPanel; GetTexture
 * loads a saved PNG back from disk.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ScreenShotMgr : ManagerBase<ScreenShotMgr>
{
    private const string defaultFileName = "ScreenShot.png";

    public delegate void OnCapturedScreenShot(string filePath);
    private Texture2D latestTakeTexture;

    private void TakeScreenShot(string fileName, OnCapturedScreenShot _onComp = null)
    {
        // An empty name means the default file in persistentDataPath, the same path
        // GetDefaultTexturePath returns.
        if (fileName == string.Empty)
        {
            fileName = Application.persistentDataPath + "/" + defaultFileName;
        }

        Destroy(this.latestTakeTexture);
        // Until the coroutine finishes, latestTakeTexture stays null, so InitResult in that window
        // shows no screenshot.
        this.latestTakeTexture = null;
        StartCoroutine(coroutineTakeScreenShot(fileName, _onComp));
    }

    private void TakeScreenShot(OnCapturedScreenShot _onComp = null)
    {
        TakeScreenShot(string.Empty, _onComp);
    }

    private IEnumerator coroutineTakeScreenShot(string fileName, OnCapturedScreenShot _onComp = null)
    {
        // ReadPixels copies from the screen, so it runs at end of frame, after rendering has
        // finished.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.latestTakeTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        this.latestTakeTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        this.latestTakeTexture.Apply();

        byte[] buf = this.latestTakeTexture.EncodeToPNG();
        File.WriteAllBytes(fileName, buf);

        if(_onComp != null)
        {
            _onComp.Invoke(fileName);
        }
    }

    public Texture2D GetTexture(string filePath)
    {
        Texture2D returnTexture = null;
        if(File.Exists(filePath))
        {
            byte[] readBinary = File.ReadAllBytes(filePath);
            // LoadImage resizes the texture to the decoded image, so the initial 0×0 size does not
            // limit the result.
            returnTexture = new Texture2D(0, 0);
            returnTexture.LoadImage(readBinary);
        }
        else
        {
            // A missing file is logged and the method returns null.
            Debug.LogError("Cannnot find TextureFile : " + filePath);
        }
        return returnTexture;
    }

    public string GetDefaultTexturePath()
    {
        return Application.persistentDataPath + "/" + defaultFileName;
    }

    public void TakeAndSetScreenShot()
    {
        this.TakeScreenShot();
    }

    protected override void InitResult()
    {
        base.InitResult();
        if(this.latestTakeTexture)
        {
            SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetScreenShot(this.latestTakeTexture);
        }
    }
}
