// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition), ActiveAnimation and AnimationOrTween.Direction: tweens step their value each Update over their duration, then tell their listeners and disable themselves.
using System;
using UnityEngine;
using AnimationOrTween;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    float mFactor, mStartTime, mLastReal;
    bool mStarted, mForward = true;

    protected void OnEnable() { mLastReal = Time.realtimeSinceStartup; }

    protected void Update()
    {
        float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        float delta = ignoreTimeScale ? Time.realtimeSinceStartup - mLastReal : Time.deltaTime;
        mLastReal = Time.realtimeSinceStartup;
        if (!mStarted) { mStarted = true; mStartTime = now + delay; }
        if (now < mStartTime) return;

        mFactor += (duration > 0f ? 1f / duration : 1000f) * delta * (mForward ? 1f : -1f);
        if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mForward = false; }
            else if (mFactor < 0f) { mFactor = -mFactor; mForward = true; }
        }
        bool done = style == Style.Once && (mFactor > 1f || mFactor < 0f);
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, done);
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    protected void Sample(float factor, bool isFinished)
    {
        float v = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) v = 1f - (float)Math.Cos(v * Math.PI * 0.5);
        else if (method == Method.EaseOut) v = (float)Math.Sin(v * Math.PI * 0.5);
        else if (method == Method.EaseInOut) v = v - (float)(Math.Sin(v * Math.PI * 2.0) / (Math.PI * 2.0));
        OnUpdate(v, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Plays from where the tween stands, towards 'to' (forward) or back towards 'from'.
    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    // Back to the start of the current direction, waiting its delay again.
    public void Reset()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        Sample(mFactor, false);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mForward = true;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    protected void EndAtOnce()
    {
        if (duration > 0f) return;
        Sample(1f, true);
        enabled = false;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    UIWidget mWidget;
    UIPanelAlpha mPanelAlpha;

    // Drives the widget on this object, else its UIPanelAlpha, else the first widget below.
    public float alpha
    {
        get { Find(); return mWidget != null ? mWidget.alpha : mPanelAlpha != null ? mPanelAlpha.alpha : 1f; }
        set { Find(); if (mWidget != null) mWidget.alpha = value; else if (mPanelAlpha != null) mPanelAlpha.alpha = value; }
    }

    void Find()
    {
        if (mWidget != null || mPanelAlpha != null) return;
        mWidget = GetComponent<UIWidget>();
        if (mWidget == null) mPanelAlpha = GetComponent<UIPanelAlpha>();
        if (mWidget == null && mPanelAlpha == null) mWidget = GetComponentInChildren<UIWidget>();
    }

    protected override void OnUpdate(float factor, bool isFinished) { alpha = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        comp.EndAtOnce();
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    UIWidget mWidget;

    public Color color
    {
        get { Find(); return mWidget != null ? mWidget.color : Color.white; }
        set { Find(); if (mWidget != null) mWidget.color = value; }
    }

    void Find() { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); }

    protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.color;
        comp.to = color;
        comp.EndAtOnce();
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from + (to - from) * factor; }
}

public class ActiveAnimation : MonoBehaviour
{
    // Plays the animation's own clip forwards, or backwards from its end.
    public static ActiveAnimation Play(Animation anim, Direction playDirection)
    {
        // This starts the clip and does nothing further. NGUI's ActiveAnimation keeps watching the
        // clip and reports when it finishes.
        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        if (anim.clip == null) return aa;
        AnimationState state = anim[anim.clip.name];
        anim.Play(anim.clip.name);
        bool forward = playDirection == Direction.Toggle ? state.speed < 0f : playDirection == Direction.Forward;
        state.speed = forward ? 1f : -1f;
        if (!forward && state.time <= 0f) state.time = state.length;
        return aa;
    }
}
