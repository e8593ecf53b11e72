// Stand-in for the LeanTween tweening plug-in: moves (world position) and scales (localScale) objects
// over simulated time with the named easing, cancel by object and an on-complete callback.
// Tweens are advanced once a frame from Engine.onLateUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInSine,
    easeOutQuad
}

/// <summary>
/// One running tween. Built by LeanTween.move / LeanTween.scale; the setters return the descriptor so
/// calls can be chained.
/// </summary>
public class LTDescr
{
    internal enum Kind
    {
        Move,
        Scale
    }

    internal GameObject gameObject;
    internal Kind kind;
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    internal float elapsed;
    internal bool started;
    internal bool removed;
    internal LeanTweenType ease = LeanTweenType.linear;

    internal LTDescr(GameObject gameObject, Kind kind, Vector3 to, float time)
    {
        this.gameObject = gameObject;
        this.kind = kind;
        this.to = to;
        this.time = time;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>
    /// Advances the tween by dt. Returns true when it has landed on its target.
    /// </summary>
    internal bool Advance(float dt)
    {
        if (!started)
        {
            started = true;
            from = GetValue();
        }

        elapsed += dt;
        if (time <= 0f || elapsed >= time)
        {
            SetValue(to);
            return true;
        }

        float e = Ease(ease, elapsed / time);
        SetValue(new Vector3(from.x + (to.x - from.x) * e,
                             from.y + (to.y - from.y) * e,
                             from.z + (to.z - from.z) * e));
        return false;
    }

    private Vector3 GetValue()
    {
        Transform transform = gameObject.transform;
        return kind == Kind.Move ? transform.position : transform.localScale;
    }

    private void SetValue(Vector3 value)
    {
        Transform transform = gameObject.transform;
        if (kind == Kind.Move)
        {
            transform.position = value;
        }
        else
        {
            transform.localScale = value;
        }
    }

    private static float Ease(LeanTweenType type, float t)
    {
        const float pi = MathF.PI;
        switch (type)
        {
            case LeanTweenType.easeInSine:
                return 1f - MathF.Cos(t * pi * 0.5f);
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    private static List<LTDescr> s_tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.onLateUpdate += Update;
        Engine.onReset += Reset;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.Move, to, time));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.Scale, to, time));
    }

    /// <summary>
    /// Drops every tween on the object; their on-complete callbacks are not called.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
        {
            return;
        }
        for (int i = s_tweens.Count - 1; i >= 0; --i)
        {
            LTDescr tween = s_tweens[i];
            if (ReferenceEquals(tween.gameObject, gameObject))
            {
                tween.removed = true;
                s_tweens.RemoveAt(i);
            }
        }
    }

    public static bool isTweening(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
        {
            return false;
        }
        foreach (LTDescr tween in s_tweens)
        {
            if (ReferenceEquals(tween.gameObject, gameObject))
            {
                return true;
            }
        }
        return false;
    }

    private static LTDescr Add(LTDescr tween)
    {
        s_tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        if (s_tweens.Count == 0)
        {
            return;
        }

        float dt = Time.deltaTime;
        // Callbacks may start or cancel tweens: walk a copy; tweens started meanwhile wait for the
        // next frame.
        LTDescr[] tweens = s_tweens.ToArray();
        foreach (LTDescr tween in tweens)
        {
            if (tween.removed)
            {
                continue;
            }
            if (tween.gameObject == null)
            {
                Remove(tween);
                continue;
            }
            if (tween.Advance(dt))
            {
                Remove(tween);
            }
        }
    }

    private static void Remove(LTDescr tween)
    {
        tween.removed = true;
        s_tweens.Remove(tween);
    }

    private static void Reset()
    {
        foreach (LTDescr tween in s_tweens)
        {
            tween.removed = true;
        }
        s_tweens.Clear();
    }
}
