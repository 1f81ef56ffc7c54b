/*
 * Tweens a Transform's position or scale through getter and setter closures. The coroutine runs on
 * a hidden runner object that is created on first use and kept across scene loads. It waits out
 * the delay, then reads the start value and advances by Time.deltaTime each frame through the
 * chosen ease. It ends by setting the exact target and calling the end handler. If the transform
 * is destroyed, it stops without calling end.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 简单的位移和缩放动画，在隐藏的常驻物体上用协程运行，按游戏时间计算
/// </summary>
public static class BTween
{
    public delegate void EndHandler();

    /// <summary>
    /// Linear passes progress through unchanged, while BackEaseOut overshoots the target before
    /// settling.
    /// </summary>
    public enum EaseType
    {
        Linear,
        BackEaseOut,
    }

    /// <summary>
    /// The runner is an empty MonoBehaviour that exists only to host coroutines.
    /// </summary>
    class Runner : MonoBehaviour
    {
    }

    private static Runner runner;

    private static Runner Inis
    {
        get
        {
            // Unity's null check is also true after the runner's object is destroyed, so a new
            // runner is created then.
            if (runner == null)
            {
                var go = new GameObject("BTween");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            return runner;
        }
    }

    /// <summary>
    /// 移动到toLocalPos（isWorld为true时是世界坐标）
    /// </summary>
    public static void Move(float delay, Transform t, Vector3 toLocalPos, float duration, bool isWorld = false, EaseType ease = EaseType.Linear, EndHandler end = null)
    {
        // When isWorld is true, toLocalPos is treated as a world position.
        if (isWorld)
        {
            Play(delay, t, () => t.position, v => t.position = v, toLocalPos, duration, ease, end);
        }
        else
        {
            Play(delay, t, () => t.localPosition, v => t.localPosition = v, toLocalPos, duration, ease, end);
        }
    }

    /// <summary>
    /// 缩放到toScale
    /// </summary>
    public static void Scale(float delay, Transform t, Vector3 toScale, float duration, EaseType ease, EndHandler end)
    {
        Play(delay, t, () => t.localScale, v => t.localScale = v, toScale, duration, ease, end);
    }

    static void Play(float delay, Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration, EaseType ease, EndHandler end)
    {
        // 没有延迟和时长时立即完成
        if (delay <= 0 && duration <= 0)
        {
            set(to);
            if (end != null)
                end();
            return;
        }
        Inis.StartCoroutine(IEPlay(delay, t, get, set, to, duration, ease, end));
    }

    static IEnumerator IEPlay(float delay, Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration, EaseType ease, EndHandler end)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (t == null)
            yield break;
        // The start value is read after the delay, so changes made during the wait become the
        // tween's starting point.
        Vector3 from = get();
        float time = 0;
        while (time < duration)
        {
            yield return null;
            // 目标被销毁时静默停止
            if (t == null)
                yield break;
            time += Time.deltaTime;
            // The final step is clamped to 1. With duration 0.5 and frames of 0.2, p goes 0.4,
            // 0.8, 1.
            float p = time >= duration ? 1f : time / duration;
            set(from + (to - from) * Evaluate(ease, p));
        }
        set(to);
        if (end != null)
            end();
    }

    static float Evaluate(EaseType ease, float p)
    {
        if (ease == EaseType.BackEaseOut)
        {
            const float s = 1.70158f;
            p = p - 1;
            // The curve starts at 0 and ends at 1 but passes above 1 in between. At p = 0.6, q =
            // -0.4 gives about 1.099, a 10% overshoot.
            return p * p * ((s + 1) * p + s) + 1;
        }
        return p;
    }
}
