// Stand-in for DOTween (DG.Tweening): tweens that move a value from its current value to a target over time,
// advanced each frame by DOTween.ManualUpdate (driven from the Unity loop), with easing, update and complete callbacks, and Kill.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    namespace Core
    {
        public delegate T DOGetter<out T>();
        public delegate void DOSetter<in T>(T pNewValue);
    }

    public abstract class Tween
    {
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;
        internal float duration;
        internal float elapsed;
        internal bool started;

        public bool active { get; internal set; } = true;

        // Kills the tween; with complete = true it first jumps to the end value and calls OnComplete.
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete)
            {
                elapsed = duration;
                Apply(1f);
                onComplete?.Invoke();
            }
            active = false;
        }

        internal abstract void Start();
        internal abstract void Apply(float easedRatio);

        // Advances the tween; returns false once it has finished or was killed.
        internal bool Advance(float deltaTime)
        {
            if (!active) return false;
            if (!started) { Start(); started = true; }
            elapsed += deltaTime;
            float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            Apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            if (t >= 1f)
            {
                active = false;
                onComplete?.Invoke();
                return false;
            }
            return true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default ease
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action start;
        readonly Action<float> apply;

        internal Tweener(Action start, Action<float> apply, float duration)
        {
            this.start = start;
            this.apply = apply;
            this.duration = duration;
        }

        internal override void Start() => start();
        internal override void Apply(float easedRatio) => apply(easedRatio);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static Tweener Add(Tweener t)
        {
            running.Add(t);
            DOTweenRunner.EnsureRunning();
            return t;
        }

        // Tweens a float from the getter's value (read when the tween starts) to endValue in duration seconds.
        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Add(new Tweener(() => from = getter(), r => setter(from + (endValue - from) * r), duration));
        }

        // Tweens a Vector3 the same way.
        public static Tweener To(Core.DOGetter<UnityEngine.Vector3> getter, Core.DOSetter<UnityEngine.Vector3> setter, UnityEngine.Vector3 endValue, float duration)
        {
            UnityEngine.Vector3 from = default;
            return Add(new Tweener(() => from = getter(), r => setter(UnityEngine.Vector3.LerpUnclamped(from, endValue, r)), duration));
        }

        // Advances every running tween by the frame time.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in running.ToArray())
                if (!t.Advance(deltaTime)) running.Remove(t);
        }

    }
}

// Plugin namespaces that src imports without using anything from them.
namespace DG.Tweening.Plugins { internal static class NamespaceMarker { } }
namespace DG.Tweening.Plugins.Core.PathCore { internal static class NamespaceMarker { } }
