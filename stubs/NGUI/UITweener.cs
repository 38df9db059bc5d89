// Stand-in for NGUI's tweens: UITweener moves a factor from 0 to 1 (or back) over its duration, after its delay, on the
// engine's frames, eases it and applies it; once a one-way run ends it disables itself and runs its onFinished
// delegates. TweenScale, TweenAlpha, TweenPosition, TweenWidth and TweenFill apply it to what their names say.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // When it has keys, the eased factor is passed through it.
    public AnimationCurve animationCurve;

    private bool mStarted;
    private float mStartTime;
    private float mFactor;
    private int mDirection = 1;

    // Applies the eased factor (0 is the start, 1 the end).
    protected abstract void OnUpdate(float factor, bool isFinished);

    // Takes the tween of that type on the object (or adds one) and starts it afresh, forward, once, over the duration,
    // with no finish delegates of an earlier run.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.onFinished.Clear();
        tween.mStarted = false;
        tween.mFactor = 0f;
        tween.mDirection = 1;
        tween.duration = duration;
        tween.style = Style.Once;
        tween.enabled = true;
        if (duration <= 0f)
        {
            tween.Sample(1f, true);
            tween.enabled = false;
        }
        return tween;
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted) { mStarted = true; mStartTime = now + delay; }
        if (now < mStartTime) return;
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else Sample(mFactor, false);
    }

    // The delegates run from a list of their own: those they add stay for the next run, and so do the old ones
    // unless one-shot.
    private void Finish()
    {
        List<EventDelegate> ran = onFinished;
        onFinished = new List<EventDelegate>();
        EventDelegate.Execute(ran);
        foreach (EventDelegate d in ran) if (d != null && !d.oneShot && !onFinished.Contains(d)) onFinished.Add(d);
    }

    public void Sample(float factor, bool isFinished)
    {
        float eased = Ease(Mathf.Clamp01(factor));
        OnUpdate(animationCurve != null && animationCurve.length > 0 ? animationCurve.Evaluate(eased) : eased, isFinished);
    }

    private float Ease(float t)
    {
        const float Pi = Mathf.PI;
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Pi * (1f - t));
            case Method.EaseOut: return Mathf.Sin(0.5f * Pi * t);
            case Method.EaseInOut: return t - Mathf.Sin(2f * Pi * t) / (2f * Pi);
            case Method.BounceIn: return Bounce(t);
            case Method.BounceOut: return 1f - Bounce(1f - t);
            default: return t;
        }
    }

    // Falls to 1 in bounces of shrinking height.
    private static float Bounce(float t)
    {
        const float k = 7.5625f, d = 2.75f;
        if (t < 1f / d) return k * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
        t -= 2.625f / d;
        return k * t * t + 0.984375f;
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled) { enabled = true; mStarted = false; }
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    // Back to the start of the current direction, applied at once; the delay counts again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback callback) => EventDelegate.Set(onFinished, callback);
    public void SetOnFinished(EventDelegate del) => EventDelegate.Set(onFinished, del);
    public void AddOnFinished(EventDelegate del) => EventDelegate.Add(onFinished, del);
    public void RemoveOnFinished(EventDelegate del) => EventDelegate.Remove(onFinished, del);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) => value = from + (to - from) * factor;
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) => value = from + (to - from) * factor;
}

// Fades the widget or panel on its object, or else the first one below it.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect Target => GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(true);

    public float value
    {
        get { UIRect r = Target; return r != null ? r.alpha : 1f; }
        set { UIRect r = Target; if (r != null) r.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.LerpUnclamped(from, to, factor);
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    public int value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.width : 0; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.RoundToInt(Mathf.LerpUnclamped(from, to, factor));
}

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get { UIBasicSprite s = GetComponent<UIBasicSprite>(); return s != null ? s.fillAmount : 1f; }
        set { UIBasicSprite s = GetComponent<UIBasicSprite>(); if (s != null) s.fillAmount = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.LerpUnclamped(from, to, factor);
}
