/*
 * Serial code entry on the option screen. A non-empty code is posted as field ID to the check
 * endpoint, and the JSON reply decides the outcome. A value of 1 unlocks driver and player 1, or
 * every index up to the human param count when RegisterMethod is UnLockAll; any other value
 * reports a rejected code. Every result, including network failure and timeout, goes through one
 * reusable dialog whose OK button may run a callback. A successful unlock uses that callback to
 * return to the option main page.
 */
using UnityEngine.Advertisements.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DSSLocalize;

public class SerialIDSubPanel : SubPanelBase
{
    const string URL = "http://203.0.113.10/api/dss/check_serial_code";

    OptionSubPanel parentPanel = null;

    [SerializeField]
    InputField serialIDInput = null;

    /// <summary>
    /// Blocks a second send until the current request completes, fails or times out.
    /// </summary>
    bool currentRequesting = false;

    public override void OnOpen()
    {
        base.OnOpen();
        // Looked up through TitlePanel each time the panel opens, so CloseSelf relies on OnOpen
        // having run.
        this.parentPanel = SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Option) as OptionSubPanel;
        initDialog();
    }

    public void OnPressSendButton()
    {
        // Empty input, and repeated taps during a request, are ignored.
        if (this.serialIDInput.text != string.Empty && !this.currentRequesting)
        {
            this.currentRequesting = true;
            this.requestSerialID(this.serialIDInput.text);
        }
    }

    void requestSerialID(string id)
    {
        NKWWW www = new NKWWW(URL, this);
        www.AddField("ID", id);
        www.Request((cmpl) =>
            {
                // Cleared in every callback so that a new send becomes possible.
                this.currentRequesting = false;
                this.onCompleteRequest(cmpl.text); //通信が終わったらここが呼ばれる

            },

            (fail) => { 
                currentRequesting = false;
                this.onFailRequest(fail); }, 

            () => { 
                currentRequesting = false;
                this.onFailRequest("time out");             

        });
    }

    void onCompleteRequest(string jsonStr)
    {
        Debug.Log("JOSN : "+jsonStr);

        Dictionary<string, object> dict = Json.Deserialize(jsonStr) as Dictionary<string, object>;
        // A reply that is not JSON, or not a JSON object, counts as a connection failure.
        if (dict == null)
        {
            CannnotConnect();
            return;
        }

        // Both keys must be present; their values are compared as strings.
        string value = (string)dict["value"].ToString();
        string registerMethod = (string)dict["RegisterMethod"].ToString();

        Debug.Log("resister "+registerMethod);

        // Only the exact string 1 counts as accepted.
        if (value == "1") {
            if (registerMethod == "UnLockAll") {
                UnLockAll();
            }
            else {
                UnLockOK();
            }
        }
        else {
            UnLockNG();

        }
    }

    void onFailRequest(string error)
    {
        CannnotConnect();
    }
    void UnLockOK() {
        this.ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(LocalizeKey.SERIAL_OK), () =>
            {
                this.CloseSelf();
            });

        // Unlocks index 1 only, for both driver and player.
        SingletonMonoBehaviour<PlayerMgr>.Instance.SetDriverUnlock(1);
        SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerUnlock(1);
    }

    void UnLockAll() {
        this.ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(LocalizeKey.SERIAL_OK), () =>
            {
                this.CloseSelf();
            });

        // The count is read from PlayerParamMgr on every pass of the loop.
        for (int i=0; i<SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParamCount(); i++)
        {
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetDriverUnlock(i);
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerUnlock(i);
        }
    }

    void UnLockNG() {
        // No callback, so OK just closes the dialog.
        this.ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(LocalizeKey.SERIAL_NG));
    }

    void CannnotConnect() {
        this.ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(LocalizeKey.SERIAL_NOT_CONNECT));
    }

    #region dialig

    [SerializeField]
    GameObject Dialog = null;

    [SerializeField]
    Text DialogText = null;

    Action onPressOKButton = null;

    void initDialog()
    {
        // Centered before being hidden, so ShowDialog only needs to activate it.
        this.Dialog.transform.localPosition = Vector3.zero;
        this.closeDialog();
    }

    void ShowDialog(string str, Action OKCallback = null)
    {
        // Replaces any earlier callback; null means OK only closes the dialog.
        this.onPressOKButton = OKCallback;
        this.Dialog.SetActive(true);
        this.DialogText.text = str;
    }

    void closeDialog()
    {
        this.Dialog.SetActive(false);
    }

    public void OnPressDialogOKButton()
    {
        this.closeDialog();
        // The click sound plays only when a callback exists.
        if (this.onPressOKButton != null)
        {
            this.onPressOKButton();
            base.OnClickSound();
        }
    }

    public void CloseSelf()
    {
        // Returns to the option main page.
        this.parentPanel.CloseSubPanel((int)OptionSubPanel.OptionSubPanelEnum.SerialID);
        this.parentPanel.OpenSubPanel((int)OptionSubPanel.OptionSubPanelEnum.Main);
    }

    #endregion
}
