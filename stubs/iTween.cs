// A small working replacement for the third-party iTween (no registry serves it): ScaleTo, RotateBy
// and MoveTo with the keys the scripts pass, tweened frame by frame with linear easing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    public enum EaseType { linear }

    enum Kind { Scale, Rotate, Move }

    Kind kind;
    Vector3 target;
    Vector3 from;
    Vector3 to;
    float time = 1.0f;
    float delay;
    float progress;
    bool running;
    bool reverse;
    LoopType loopType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, (Vector3)args["scale"], args); }

    // The amount is in turns: 1 is 360 degrees.
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, (Vector3)args["amount"] * 360.0f, args); }

    /// <summary>
    /// Sets localPosition whatever keys are passed, unlike iTween, whose MoveTo moves the world
    /// position unless "islocal" is true; the two agree for an object with no parent.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, (Vector3)args["position"], args); }

    static void Launch(GameObject target, Kind kind, Vector3 value, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.target = value;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1.0f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0.0f;
        tween.loopType = args["looptype"] is LoopType loop ? loop : LoopType.none;
    }

    void Update()
    {
        if (delay > 0.0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!running)
        {
            // The start value is read when the delay is over; RotateBy adds to it.
            running = true;
            from = Value;
            to = kind == Kind.Rotate ? from + target : target;
        }
        progress += time > 0.0f ? Time.deltaTime / time : 1.0f;
        Value = Vector3.Lerp(from, to, reverse ? 1.0f - progress : progress);
        if (progress >= 1.0f)
        {
            if (loopType == LoopType.none)
                Destroy(this);
            reverse = loopType == LoopType.pingPong && !reverse;
            progress = 0.0f;
        }
    }

    Vector3 Value
    {
        get { return kind == Kind.Scale ? transform.localScale : kind == Kind.Rotate ? transform.localEulerAngles : transform.localPosition; }
        set
        {
            if (kind == Kind.Scale)
                transform.localScale = value;
            else if (kind == Kind.Rotate)
                transform.localEulerAngles = value;
            else
                transform.localPosition = value;
        }
    }
}
