using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WWWラッパークラス
/// </summary>
public class NKWWW
{
    public delegate void OnSuccess(WWW www);
    public delegate void OnFailed(string error);
    public delegate void OnTimeOut();

    // 制御用コルーチンを担当するMonoBehaviour
    private MonoBehaviour monoBehaviour = null;      
    private WWWForm form = new WWWForm();
    private WWW www = null;
    private string url;
    private Dictionary<string, string> headers = new Dictionary<string, string>();

    /// <summary>
    /// タイムアウト設定
    /// 
    /// 設定値を正の値にすることで、指定時間にWWWが終了しない場合、
    /// コールバック(成功・失敗)が呼ばれなくなる。
    /// </summary>
    public int TimeOut = -1;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="url">リクエスト先のURL</param>
    /// <param name="mono">制御用コルーチンを担当するMonoBehaviour</param>
    public NKWWW(string url, MonoBehaviour mono)
    {
        this.url = url;
        this.monoBehaviour = mono;
    }

    /// <summary>
    /// 文字列のデータを追加
    /// </summary>
    public void AddField(string fieldName, string value)
    {
        form.AddField(fieldName, value);
    }

    /// <summary>
    /// 生データを追加
    /// </summary>
    public void AddBinaryData(string fieldName, byte[] contents)
    {
        form.AddBinaryData(fieldName, contents);
    }

    /// <summary>
    /// 生データを追加
    /// </summary>
    public void AddBinaryData(string fieldName, byte[] contents, string fileName)
    {
        form.AddBinaryData(fieldName, contents, fileName);
    }

    /// <summary>
    /// 生データを追加
    /// </summary>
    public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
    {
        form.AddBinaryData(fieldName, contents, fileName, mimeType);
    }

    /// <summary>
    /// 送信ヘッダーを追加
    /// </summary>
    public void AddHeader(string headerName, string value)
    {
        // Dictionary.Add throws on a repeated header name; the form's own headers are later
        // written with the indexer and replace any same name.
        headers.Add(headerName, value);
    }

    /// <summary>
    /// 後片付け
    /// </summary>
    public void Dispose()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    /// <param name="completeFunc">成功コールバック</param>
    /// <param name="failedFunc">失敗コールバック</param>
    /// <param name="timeOut">タイムアウトコールバック</param>
    public void Request(OnSuccess completeFunc = null, OnFailed failedFunc = null, OnTimeOut timeOut = null)
    {
         monoBehaviour.StartCoroutine(RequestCoroutine(completeFunc, failedFunc, timeOut));
    }


    /// <summary>
    /// リクエスト送信コルーチン
    /// </summary>
    private IEnumerator RequestCoroutine(OnSuccess complete_func, OnFailed failed_func, OnTimeOut timeOutFunc)
    {
        // A non-empty form body makes this a POST with that body, while null data makes it a GET.
        if (form.data.Length > 0)
        {            
            // Copies the form's headers into the request headers, such as its content type.
            AddFormHeaderToHeader();
            www = new WWW(url, form.data, headers);
        }
        else
        {
            www = new WWW(url, null, headers);
        }

        yield return monoBehaviour.StartCoroutine(checkTimeOut(timeOutFunc));

        // A null here means checkTimeOut disposed the request, so no success or failure callback
        // runs.
        if (www == null)
        {
            yield break;       
        }
        else if (string.IsNullOrEmpty(www.error))
        {
            if (complete_func != null)
                complete_func(www);
        }
        else if (failed_func != null)
        {
            failed_func(www.error);
        }

        if (www != null)
        {
            Dispose();
        }

    }

    private IEnumerator checkTimeOut(OnTimeOut timeOutFunc)
    {
        // 開始時間
        float start_time = Time.time;

        // Disposing on timeout sets www to null, which ends this loop.
        while (www != null && !www.isDone)
        {
            // タイムアウトチェック (事前に処理を殺さないと、WWWが遅く返ってきた時の挙動が怪しくなる)
            if (TimeOut > 0 && (Time.time - start_time >= TimeOut)) /// 制限時間経過
            {
                Dispose();

                if (timeOutFunc != null)
                {
                    timeOutFunc();
                }
            }
            else
            {
                yield return null;
            }
        }
        yield return null;
    }

    private void AddFormHeaderToHeader()
    {
        foreach (KeyValuePair<string, string> pair in form.headers)
        {
            headers[pair.Key] = pair.Value;
        }
    }
}
