// Stand-in for LeanTween (tween library): tweens and delayed calls advance on the simulated clock after each frame's updates.
using System;
using UnityEngine;

/// <summary>
/// Only five of LeanTween's many LeanTweenType values exist here.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeInOutQuad,
    easeOutBack,
    pingPong
}

public class LTDescr : TweenBase
{
    internal float Delay;
    internal float Duration;
    internal float Elapsed;
    internal Action Begin;
    internal Action<float> Apply;
    internal LeanTweenType Ease = LeanTweenType.linear;
    internal bool PingPong;
    internal bool Started;

    // Lets a delay or duration that is a whole number of frames end on that frame despite float sums.
    private const float Epsilon = 1e-4f;

    public LTDescr setEase(LeanTweenType easeType)
    {
        Ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        Completed = onComplete;
        return this;
    }

    // pingPong loops for ever, there and back.
    public LTDescr setLoopType(LeanTweenType loopType)
    {
        PingPong = loopType == LeanTweenType.pingPong;
        return this;
    }

    // Advances by dt; returns true when the tween has ended.
    internal override bool Step(float dt)
    {
        Elapsed += dt;
        if (Elapsed + Epsilon < Delay) return false;
        if (!Started)
        {
            Started = true;
            if (Begin != null) Begin();
        }
        if (Apply == null) return true;
        float run = Elapsed - Delay;
        float t = Duration > 0f ? Math.Max(0f, run) / Duration : 1f;
        bool done = !PingPong && (Duration <= 0f || run + Epsilon >= Duration);
        if (done) t = 1f;
        if (PingPong && Duration > 0f)
        {
            int leg = (int)t;
            t -= leg;
            if (leg % 2 == 1) t = 1f - t;
        }
        Apply(Eval(Ease, t));
        return done;
    }

    private static float Eval(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeOutBack: return OutBack(t);
            default: return t;
        }
    }
}

public static class LeanTween
{
    private static LTDescr Add(GameObject bound, float delay, float duration, Action begin, Action<float> apply)
    {
        return EngineLoop.AddTween(new LTDescr { Owner = bound, Delay = delay, Duration = duration, Begin = begin, Apply = apply });
    }

    // Not bound to any object, so cancel(GameObject) never stops it.
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        // Here the callback runs as the start of a zero-length tween, so a later setOnComplete
        // adds a second call. LeanTween stores the callback as the onComplete itself, so there
        // setOnComplete would replace it.
        return Add(null, delayTime, 0f, callback, null);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, delayTime, 0f, callback, null);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback)
    {
        // The callback always gets null here. There is no setOnCompleteParam to pass it a value,
        // as LeanTween has.
        return Add(gameObject, delayTime, 0f, () => callback(null), null);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, 0f, time, null, t => callOnUpdate(from + (to - from) * t));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, 0f, time, null, t => callOnUpdate(new Color(
            from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t)));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var from = Vector3.zero;
        return Add(gameObject, 0f, time, () => from = gameObject.transform.localScale, t => gameObject.transform.localScale = Vector3.LerpUnclamped(from, to, t));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var from = Vector3.zero;
        return Add(gameObject, 0f, time, () => from = gameObject.transform.position, t => gameObject.transform.position = Vector3.LerpUnclamped(from, to, t));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        float from = 0f;
        return Add(gameObject, 0f, time, () => from = gameObject.transform.localPosition.y, t =>
        {
            var p = gameObject.transform.localPosition;
            p.y = from + (to - from) * t;
            gameObject.transform.localPosition = p;
        });
    }

    // Cancels, without completing them, the tweens and delayed calls bound to this object.
    public static void cancel(GameObject gameObject)
    {
        EngineLoop.StopTweens(t => t is LTDescr && t.Owner != null && ReferenceEquals(t.Owner, gameObject));
    }
}
