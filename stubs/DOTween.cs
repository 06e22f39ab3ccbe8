// Stand-in for DOTween (DG.Tweening): linear tweens of a transform's local position and rotation,
// run each frame by a hidden updater object kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

public class Tween
{
    internal Transform target;
    internal float duration, elapsed;
    internal Action<float> apply;
    internal TweenCallback onComplete;

    public Tween OnComplete(TweenCallback action)
    {
        onComplete = action;
        return this;
    }
}

public static class ShortcutExtensions
{
    static TweenUpdater updater;

    public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
    {
        Vector3 from = target.localPosition;
        return Start(target, duration, k => target.localPosition = Vector3.Lerp(from, endValue, k));
    }

    public static Tween DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
    {
        Quaternion from = target.localRotation;
        return Start(target, duration, k => target.localRotation = Quaternion.Slerp(from, endValue, k));
    }

    static Tween Start(Transform target, float duration, Action<float> apply)
    {
        if (updater == null || updater.destroyed)
        {
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<TweenUpdater>();
        }
        Tween t = new Tween { target = target, duration = duration, apply = apply };
        updater.tweens.Add(t);
        return t;
    }
}

class TweenUpdater : MonoBehaviour
{
    internal readonly List<Tween> tweens = new List<Tween>();

    /// <summary>Moves each tween on by one frame; at its end it lands on the target and calls OnComplete.</summary>
    void Update()
    {
        foreach (Tween t in tweens.ToArray())
        {
            if (t.target.destroyed)
            {
                tweens.Remove(t);
                continue;
            }
            t.elapsed += Time.deltaTime;
            float k = t.elapsed >= t.duration - 1e-4f ? 1 : t.elapsed / t.duration;
            t.apply(k);
            if (k < 1) continue;
            tweens.Remove(t);
            t.onComplete?.Invoke();
        }
    }
}
