// Stands in for the LeanTween tweening library: a small replacement. Each tween moves one value
// from where it is when the tween starts (after its delay) to its target over simulated frame time;
// a hidden runner object (DontDestroyOnLoad) advances every tween in its Update by Time.deltaTime
// and calls the start, update and completion callbacks on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each LTDescr holds a begin factory that Step calls once the delay has passed, so the start value
/// is read at that moment; the setter it returns then gets the eased progress every frame. Update
/// walks a copy of the list and skips tweens that a callback has cancelled in the meantime. A
/// finished tween leaves the list before its completion runs, and a tween whose target was
/// destroyed leaves without one. Destroying the runner clears every tween.
/// </summary>
public enum LeanTweenType { linear, easeOutQuint, easeInOutQuad, easeOutCirc, easeInOutCirc, easeOutBounce }

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, passed;
    internal bool started, paused;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<LTDescr, Action<float>> begin;
    Action<float> apply;
    Action onStart, onComplete;
    Action<object> onCompleteParam;
    object completeParam;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnStart(Action callback) { onStart = callback; return this; }
    public LTDescr setOnUpdate(Action<float> callback) { onUpdate = callback; return this; }
    public LTDescr setOnComplete(Action callback) { onComplete = callback; return this; }

    public LTDescr setOnComplete(Action<object> callback, object param)
    {
        onCompleteParam = callback;
        completeParam = param;
        return this;
    }

    /// <summary>Advances the tween; returns true once it has reached its end.</summary>
    internal bool Step(float dt)
    {
        passed += dt;
        if (passed < delay)
            return false;
        if (!started)
        {
            started = true;
            if (onStart != null) onStart();
            apply = begin(this);
        }
        float t = time <= 0f ? 1f : Math.Min(1f, (passed - delay) / time);
        apply(Ease(ease, t));
        return t >= 1f;
    }

    internal void Complete()
    {
        if (onComplete != null) onComplete();
        if (onCompleteParam != null) onCompleteParam(completeParam);
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
            case LeanTweenType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                                : ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
            case LeanTweenType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1f / d) return n * t * t;
                if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d; return n * t * t + 0.984375f;
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static Runner runner;

    /// <summary>The hidden object whose Update drives every tween.</summary>
    class Runner : MonoBehaviour
    {
        void Update() { LeanTween.Update(Time.deltaTime); }
        void OnDestroy() { if (ReferenceEquals(runner, this)) tweens.Clear(); }
    }

    public static void init()
    {
        if (runner)
            return;
        var go = new GameObject("~LeanTween");
        UnityEngine.Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<Runner>();
    }

    static void Update(float dt)
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d))
                continue;
            if (!d.target) { tweens.Remove(d); continue; }
            if (d.paused || !d.Step(dt))
                continue;
            tweens.Remove(d);
            d.Complete();
        }
    }

    static LTDescr Add(GameObject target, float time, Func<LTDescr, Action<float>> begin)
    {
        init();
        var d = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

    /// <summary>Removes the object's tweens without calling their completions.</summary>
    public static void cancel(GameObject go) { tweens.RemoveAll(d => d.target == go); }

    /// <summary>
    /// Paused tweens stay paused for good: this stub has no resume, unlike LeanTween's
    /// resume(GameObject).
    /// </summary>
    public static void pause(GameObject go) { foreach (LTDescr d in tweens) if (d.target == go) d.paused = true; }

    /// <summary>Tweens a plain number; setOnUpdate receives each value.</summary>
    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        return Add(go, time, d => t => { if (d.onUpdate != null) d.onUpdate(Lerp(from, to, t)); });
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        return Add(rt.gameObject, time, d =>
        {
            Vector3 from = rt.anchoredPosition3D;
            return t => rt.anchoredPosition3D = new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
        });
    }

    public static LTDescr moveX(RectTransform rt, float to, float time)
    {
        return Add(rt.gameObject, time, d =>
        {
            float from = rt.anchoredPosition.x;
            return t => rt.anchoredPosition = new Vector2(Lerp(from, to, t), rt.anchoredPosition.y);
        });
    }

    public static LTDescr moveY(RectTransform rt, float to, float time)
    {
        return Add(rt.gameObject, time, d =>
        {
            float from = rt.anchoredPosition.y;
            return t => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, Lerp(from, to, t));
        });
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        return Add(go, time, d =>
        {
            Vector3 p0 = go.transform.localPosition;
            return t => { Vector3 p = go.transform.localPosition; go.transform.localPosition = new Vector3(Lerp(p0.x, to, t), p.y, p.z); };
        });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return Add(go, time, d =>
        {
            Vector3 p0 = go.transform.localPosition;
            return t => { Vector3 p = go.transform.localPosition; go.transform.localPosition = new Vector3(p.x, Lerp(p0.y, to, t), p.z); };
        });
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return scale(rt.gameObject, to, time); }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, d =>
        {
            Vector3 from = go.transform.localScale;
            return t => go.transform.localScale = new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
        });
    }

    /// <summary>Fades the alpha of the object's Graphic (Image, Text...).</summary>
    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        return Add(rt.gameObject, time, d =>
        {
            Graphic g = rt.GetComponent<Graphic>();
            if (g == null)
                return t => { };
            float from = g.color.a;
            return t => { Color c = g.color; c.a = Lerp(from, to, t); g.color = c; };
        });
    }

    public static LTDescr textColor(RectTransform rt, Color to, float time)
    {
        return Add(rt.gameObject, time, d =>
        {
            Text text = rt.GetComponent<Text>();
            if (text == null)
                return t => { };
            Color from = text.color;
            return t => text.color = new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
        });
    }
}
