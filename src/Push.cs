/*
 * When this object awakes, starts the GrowthPush push-notification client in its Development
 * environment. It then sends the launch report, sets the device tags and resets the badge, in that
 * order.
 */
using System;
using UnityEngine;

public class Push : MonoBehaviour
{
    // Use this for initialization
    private void Awake()
    {
        GrowthPush.Initialize(0, "YOUR_GROWTHPUSH_CREDENTIAL", GrowthPush.Environment.Development, true, "YOUR_SENDER_ID");
        //2.8以降追加  *レポートを送信するメソッドを呼び出してください。*初回起動時にTrackEvent("Launch")メソッドを使いレポートを送って頂かないと、レポートが失われる可能性があります。
        GrowthPush.TrackEvent("Launch");
        //2.8以降追加  *　端末に対応した適切なタグを送信します。
        GrowthPush.SetDeviceTags();
        //2.9以降追加　*　iOSのバッジ数、Androidの通知領域に表示されている統合Pushの数をリセットします。
        GrowthPush.ClearBadge();
    }
}
