// Stand-in for DOTween: tweens with delay, duration, eases, loops (Restart, Yoyo), From, SetRelative, snapping and
// the OnStart/OnUpdate/OnComplete callbacks, driven by the engine stand-in's frames; DOVirtual.DelayedCall; and the
// shortcut extensions src/ calls (move, scale, fade, colour, size, anchor, punch, shake). Written from those calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue;
        internal T2 endValue;
        internal Func<T1, T2, float, T1> lerp;
        internal Func<T1, T2, T2> add;
        internal bool fixedStart;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            if (!fixedStart) startValue = getter();
            if (relative && add != null) endValue = add(startValue, endValue);
        }

        internal override void Apply(float position) => setter(lerp(startValue, endValue, position));

        internal TweenerCore<T1, T2, TPlugOptions> SetFrom(T1 value, bool setImmediately)
        {
            startValue = value;
            fixedStart = true;
            if (setImmediately) setter(lerp(value, endValue, 0));
            return this;
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum Ease { Linear, InQuad, OutQuad, OutCubic, InOutCubic, InQuart, InOutQuint, InBack, OutBack }

    public abstract class Tween
    {
        internal float delay, duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started, killed, paused;
        internal double elapsed;
        internal object target;
        internal TweenCallback onStart, onUpdate, onComplete, onEnd;

        internal Tween() { TweenEngine.tweens.Add(this); }

        internal abstract void Startup();
        internal abstract void Apply(float position);

        static void Run(TweenCallback callback)
        {
            if (callback != null) Engine.Safe(() => callback());
        }

        /// <summary>The first update past the delay applies the time gone past it.</summary>
        internal void Tick(float dt)
        {
            if (killed || paused) return;
            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed <= delay) return;
            if (!started)
            {
                started = true;
                Engine.Safe(Startup);
                Run(onStart);
            }
            double t = elapsed - delay, total = loops < 0 ? double.PositiveInfinity : (double)duration * loops;
            bool done = t >= total;
            if (done) t = total;
            int loop = duration <= 0 ? 0 : (int)Math.Min(Math.Floor(t / duration), loops < 0 ? int.MaxValue : loops - 1);
            float local = duration <= 0 ? 1 : (float)((t - loop * (double)duration) / duration);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1 - local;
            Engine.Safe(() => Apply(Evaluate(ease, local)));
            Run(onUpdate);
            if (done && !killed) Complete();
        }

        internal void Complete()
        {
            killed = true;
            Run(onEnd);
            Run(onComplete);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.OutCubic: return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 5) / 2;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    internal static class TweenEngine
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray()) t.Tick(dt);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// All three arguments are ignored and nothing is set up here. In DOTween, Init applies the
        /// recycling, safe-mode and log settings and returns a settings object rather than void.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Lerp);

        public static TweenerCore<float, float, FloatOptions> To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            To(() => startValue, setter, endValue, duration).SetFrom(startValue, false);
    }

    public static class DOVirtual
    {
        /// <summary>
        /// DelayedCall below ignores its ignoreTimeScale argument. In DOTween, true makes the call
        /// run on unscaled time.
        /// </summary>
        sealed class Delay : Tween
        {
            internal override void Startup() { }
            internal override void Apply(float position) { }
        }

        /// <summary>The callback runs first when the delay ends, then any OnComplete set on the result.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            new Delay { duration = delay, onEnd = callback, ease = Ease.Linear };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>
        /// Every From overload here ignores isRelative. In DOTween, isRelative true makes the from
        /// value an offset from the current value instead of an absolute start.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> From(this TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 fromValue, bool setImmediately = true, bool isRelative = false) =>
            t.SetFrom(fromValue, setImmediately);
        public static TweenerCore<Vector3, Vector3, VectorOptions> From(this TweenerCore<Vector3, Vector3, VectorOptions> t, float fromValue, bool setImmediately = true, bool isRelative = false) =>
            t.SetFrom(new Vector3(fromValue, fromValue, fromValue), setImmediately);
        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, Color fromValue, bool setImmediately = true, bool isRelative = false) =>
            t.SetFrom(fromValue, setImmediately);
        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, float fromAlphaValue, bool setImmediately = true, bool isRelative = false)
        {
            var c = t.getter();
            c.a = fromAlphaValue;
            return t.SetFrom(c, setImmediately);
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && !t.killed;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.IsActive()) return;
            if (complete)
            {
                if (!t.started) t.Startup();
                t.Apply(Tween.Evaluate(t.ease, 1));
                t.Complete();
            }
            t.killed = true;
        }

        /// <summary>Back to the start value, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!t.IsActive()) return;
            if (t.started) t.Apply(Tween.Evaluate(t.ease, 0));
            t.elapsed = includeDelay ? 0 : t.delay;
            t.paused = true;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.IsActive()) return;
            if (t.started) t.Apply(Tween.Evaluate(t.ease, 0));
            t.elapsed = includeDelay ? 0 : t.delay;
            t.paused = false;
        }
    }

    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        /// <summary>A Vector3 tween of the given axes (x, y, z) of a transform value.</summary>
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(UnityEngine.Object target, DOGetter<Vector3> get, DOSetter<Vector3> set,
            Vector3 end, float duration, bool snapping, bool x = true, bool y = true, bool z = true)
        {
            Vector3 lerp(Vector3 a, Vector3 b, float p)
            {
                var v = get();
                if (x) v.x = Snap(a.x + (b.x - a.x) * p, snapping);
                if (y) v.y = Snap(a.y + (b.y - a.y) * p, snapping);
                if (z) v.z = Snap(a.z + (b.z - a.z) * p, snapping);
                return v;
            }
            return new TweenerCore<Vector3, Vector3, VectorOptions>(get, set, end, duration, lerp) { add = (a, b) => a + b }.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vector(t, () => t.position, v => t.position = v, new Vector3(endValue, 0), duration, snapping, y: false, z: false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vector(t, () => t.position, v => t.position = v, new Vector3(0, endValue), duration, snapping, x: false, z: false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vector(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0, endValue), duration, snapping, x: false, z: false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>A decaying swing around the start value that ends where it began.</summary>
        static Tweener Punch(Transform t, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 punch, float duration, int vibrato) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(get, set, punch, duration,
                (a, b, p) => p >= 1 ? a : a + b * ((float)Math.Sin(Math.PI * Math.Max(1, vibrato) * p) * (1 - p))) { ease = Ease.Linear }.SetTarget(t);

        /// <summary>
        /// Both punch methods ignore elasticity. The swing always goes past the start to the
        /// opposite side, as elasticity 1 does in DOTween, where lower values shorten the backward
        /// swing.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Punch(t, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v.x, v.y, v.z), punch, duration, vibrato);

        /// <summary>Random offsets within the strength; the last step puts the position back.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(() => t.localPosition, v => t.localPosition = v, strength, duration, (a, b, p) =>
            {
                // Vibrato and randomness are ignored, and z never moves. Each update draws a new
                // random offset, so the number of shakes follows the frame rate. In DOTween,
                // vibrato sets the shake count, randomness limits how far the direction turns, and
                // a nonzero strength.z also shakes z.
                if (p >= 1) return a;
                float k = fadeOut ? 1 - p : 1;
                return new Vector3(Snap(a.x + b.x * k * UnityEngine.Random.Range(-1f, 1f), snapping), Snap(a.y + b.y * k * UnityEngine.Random.Range(-1f, 1f), snapping), a.z);
            }) { ease = Ease.Linear }.SetTarget(t);
    }

    public static class DOTweenModuleUI
    {
        static TweenerCore<Color, Color, ColorOptions> Colour(Graphic g, Color end, float duration, bool alphaOnly) =>
            new TweenerCore<Color, Color, ColorOptions>(() => g.color, c => g.color = c, end, duration, (a, b, p) =>
            {
                var c = alphaOnly ? g.color : Color.Lerp(a, b, p);
                c.a = a.a + (b.a - a.a) * p;
                return c;
            }).SetTarget(g);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            Colour(target, new Color(0, 0, 0, endValue), duration, true);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            Colour(target, endValue, duration, false);

        static TweenerCore<Vector2, Vector2, VectorOptions> Vector2(RectTransform t, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration, bool snapping) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(get, set, end, duration, (a, b, p) =>
            {
                var v = UnityEngine.Vector2.Lerp(a, b, p);
                return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
            }).SetTarget(t);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Vector2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Vector2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
    }
}
