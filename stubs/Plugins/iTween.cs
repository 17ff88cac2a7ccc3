// Stand-in for the iTween tweening library: ValueTo only, run by a component's Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInOutSine
    }

    private float from;
    private float to;
    private float time;
    private float delay;
    private EaseType easeType;
    private bool ignoreTimeScale;
    private string onUpdate;
    private string onComplete;
    private float percentage;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        // A missing time gives 0 here, unlike iTween, whose default is one second.
        tween.time = Convert.ToSingle(args["time"]);
        tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        // Without an easetype this tween is linear, unlike iTween, whose default ease is
        // easeOutExpo.
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.onUpdate = args["onupdate"] as string;
        tween.onComplete = args["oncomplete"] as string;
    }

    private void Update()
    {
        float deltaTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= deltaTime;
            return;
        }

        // Like iTween: each frame sends the value at the current percentage, then moves on;
        // the frame after it reaches 1 sends the end value and oncomplete.
        if (percentage < 1f)
        {
            sendUpdate(ease(percentage));
            percentage += deltaTime / time;
        }
        else
        {
            sendUpdate(to);
            if (onComplete != null)
            {
                gameObject.SendMessage(onComplete);
            }
            Destroy(this);
        }
    }

    private void sendUpdate(float value)
    {
        if (onUpdate != null)
        {
            gameObject.SendMessage(onUpdate, value);
        }
    }

    private float ease(float t)
    {
        if (easeType == EaseType.easeInOutSine)
        {
            return -(to - from) / 2f * ((float)Math.Cos(Math.PI * t) - 1f) + from;
        }
        return from + (to - from) * t;
    }
}
