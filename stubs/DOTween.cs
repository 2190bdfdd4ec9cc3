/*
 * Replacement for the DOTween library: the tweens, settings and shortcuts that the scripts call.
 * Tweens run on the engine's frame loop through one hidden object with a component, interpolate
 * for real with the chosen ease, and honour loops, delays, callbacks and kills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Unset takes the default ease, OutQuad.</summary>
    public enum Ease { Unset, Linear, OutQuad, InOutCubic, OutBack, OutBounce }
    /// <summary>
    /// Only Restart and Yoyo exist here; DOTween also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only these two modes exist here; DOTween also has WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease;
        internal bool started, killed;
        internal TweenCallback onComplete, onStepComplete;
        internal Action onStart;
        internal Action<float> apply;

        /// <summary>
        /// Kill takes no complete flag here, so a killed tween never jumps to its end or calls
        /// OnComplete, unlike DOTween's Kill(true).
        /// </summary>
        public void Kill() => killed = true;

        internal void Update(float dt)
        {
            if (killed) return;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
            }
            if (!started) { started = true; onStart?.Invoke(); }
            elapsed += dt;
            while (elapsed >= duration - 1e-5f)
            {
                bool forward = loopType == LoopType.Restart || completedLoops % 2 == 0;
                apply(forward ? 1 : 0);
                completedLoops++;
                onStepComplete?.Invoke();
                if (killed) return;
                if (loops >= 0 && completedLoops >= Math.Max(loops, 1))
                {
                    killed = true;
                    onComplete?.Invoke();
                    return;
                }
                if (duration <= 0) return;
                elapsed -= duration;
            }
            float p = Math.Min(elapsed / duration, 1);
            apply(Evaluate(ease, loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1 - p : p));
        }

        static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    return 1 + (s + 1) * (float)Math.Pow(t - 1, 3) + s * (t - 1) * (t - 1);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    /// <summary>The hidden component whose Update moves every tween.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray()) t.Update(dt);
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>A tween from the getter's value at its start to endValue.</summary>
        internal static Tweener Add<T>(object target, Func<T> get, Action<T> set, Func<T, T> end, float duration, Func<T, T, float, T> lerp)
        {
            if (!component)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            T from = default, to = default;
            var tw = new Tweener { target = target, duration = duration };
            tw.onStart = () => { from = get(); to = end(from); };
            tw.apply = p => set(lerp(from, to, p));
            tweens.Add(tw);
            return tw;
        }

        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;

        internal static int Kill(object target)
        {
            var list = tweens.Where(t => t.target == target && !t.killed).ToList();
            list.ForEach(t => t.Kill());
            return list.Count;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(null, () => getter(), v => setter(v), _ => endValue, duration, Lerp);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Add(null, () => getter(), v => setter(v), _ => endValue, duration, (a, b, p) => (int)Math.Round(Lerp(a, b, p)));
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            DOTween.Add(null, () => 0f, _ => { }, _ => 0f, delay, (a, b, p) => 0f).SetEase(Ease.Linear).OnComplete(callback);
    }

    public static class ShortcutExtensions
    {
        /// <summary>Fast turns each angle the short way round; FastBeyond360 takes endValue as it is.</summary>
        static Vector3 RotateEnd(Vector3 from, Vector3 to, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360) return to;
            float Near(float a, float b) { float d = ((b - a) % 360 + 540) % 360 - 180; return a + d; }
            return new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Add(t, () => t.eulerAngles, v => t.eulerAngles = v, from => RotateEnd(from, endValue, mode), duration, Vector3.Lerp);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, from => RotateEnd(from, endValue, mode), duration, Vector3.Lerp);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            DOTween.Add(t, () => t.localScale, v => t.localScale = v, _ => endValue, duration, Vector3.Lerp);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            DOTween.Add(t, () => (Vector3)t.anchoredPosition, v => t.anchoredPosition = v, _ => endValue, duration, Vector3.Lerp);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) =>
            DOTween.Add(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), _ => endValue, duration, DOTween.Lerp);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) =>
            DOTween.Add(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), _ => endValue, duration, DOTween.Lerp);

        public static Tweener DOColor(this SpriteRenderer t, Color endValue, float duration) =>
            DOTween.Add(t, () => t.color, v => t.color = v, _ => endValue, duration, Color.Lerp);

        public static Tweener DOColor(this Graphic t, Color endValue, float duration) =>
            DOTween.Add(t, () => t.color, v => t.color = v, _ => endValue, duration, Color.Lerp);

        public static Tweener DOFade(this Graphic t, float endValue, float duration) =>
            DOTween.Add(t, () => t.color, v => t.color = v, from => new Color(from.r, from.g, from.b, endValue), duration, Color.Lerp);

        /// <summary>Kills every tween whose target is this component.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
