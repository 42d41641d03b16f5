// Stand-in for NGUI's tweens: UITweener, TweenAlpha, TweenScale, TweenPosition and UIPlayTween.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;   // null: linear
    public float delay = 0f;
    public float duration = 1f;
    internal int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;

    float AmountPerDelta
    {
        get
        {
            if (duration == 0f) return mAmountPerDelta < 0f ? -1000f : 1000f;
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = System.Math.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }

    // NGUI tweens run in Update while enabled; the first run (at Start or Play) only fixes the start time,
    // and on its first frame a tween has both its Start and its Update.
    internal override void OnEngineFrame()
    {
        if (!mStarted) Tick();
        Tick();
    }

    void Tick()
    {
        // This stub always uses scaled game time, whereas NGUI tweens run on real time by default
        // (ignoreTimeScale is true), so they keep going while Time.timeScale is 0.
        float delta = Time.deltaTime;
        float time = Time.time;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += duration == 0f ? AmountPerDelta : AmountPerDelta * delta;

        // Every tween stops at its end, as NGUI's Once style does; this stub has no Loop or
        // PingPong style, which NGUI uses to restart or reverse the tween here instead of
        // disabling it.
        if (duration == 0f || mFactor > 1f || mFactor < 0f)
        {
            mFactor = mFactor < 0f ? 0f : mFactor > 1f ? 1f : mFactor;
            Sample(mFactor);
            enabled = false;
            // As NGUI: the list is swapped out while it runs, then its delegates are kept.
            List<EventDelegate> temp = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(temp);
            foreach (EventDelegate ed in temp) EventDelegate.Add(onFinished, ed);
        }
        else Sample(mFactor);
    }

    void Sample(float factor)
    {
        float val = factor < 0f ? 0f : factor > 1f ? 1f : factor;
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val);
    }

    internal abstract void OnUpdate(float factor);

    internal void Play(bool forward)
    {
        mAmountPerDelta = System.Math.Abs(AmountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        Tick();
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = AmountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    // As NGUI's UITweener.Begin: gets the group-0 tween of this type (or adds one) and rewinds it.
    internal static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp != null && comp.tweenGroup != 0)
        {
            comp = null;
            foreach (T t in go.GetComponentsInChildren<T>())
                if (t.gameObject == go && t.tweenGroup == 0) { comp = t; break; }
        }
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = System.Math.Abs(comp.AmountPerDelta);
        comp.animationCurve = null;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    float mValue = 1f;

    UIRect Rect
    {
        get
        {
            UIRect r = GetComponent<UIRect>();
            return r != null ? r : GetComponentInChildren<UIRect>();
        }
    }

    public float value
    {
        get { UIRect r = Rect; return r != null ? r.alpha : mValue; }
        set { UIRect r = Rect; if (r != null) r.alpha = value; else mValue = value; }
    }

    internal override void OnUpdate(float factor)
    {
        float t = factor < 0f ? 0f : factor > 1f ? 1f : factor;
        value = from + (to - from) * t;
    }
}

public class TweenScale : UITweener
{
    internal Vector3 from = Vector3.one;
    internal Vector3 to = Vector3.one;

    internal Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    internal override void OnUpdate(float factor)
    {
        value = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f)
        {
            comp.OnUpdate(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    internal Vector3 from;
    internal Vector3 to;

    internal Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    internal override void OnUpdate(float factor)
    {
        value = from * (1f - factor) + to * factor;
    }
}

public class UIPlayTween : MonoBehaviour
{
    internal GameObject tweenTarget;
    public int tweenGroup = 0;

    // Plays, forward or reverse, every tween of the group on the target (default: this object) and its children.
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeInHierarchy) return;
        // This stub always plays the tweens on the target's children as well; in NGUI an
        // includeChildren flag, off by default, controls that, and without it only the target's
        // own tweens play.
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>())
            if (tw.tweenGroup == tweenGroup) tw.Play(forward);
    }
}
