// Stand-in for DOTween's core types (DG.Tweening: Tween, Tweener, TweenCallback, Ease, RotateMode, DOTween.To; a Unity asset, not available here).
// Tweens run in the stand-in player loop (PlayerLoop.TweenTick): from their first tick they interpolate over
// their duration, then set the end value, fire OnComplete and are removed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
    }

    public enum RotateMode
    {
        Fast,
    }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal Ease ease = DOTween.defaultEaseType;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal bool started;

        internal abstract void Startup();
        internal abstract void Apply(float easedPosition);
        internal abstract void ApplyEnd();
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }
        internal override void Apply(float easedPosition) { setter(lerp(startValue, endValue, easedPosition)); }
        internal override void ApplyEnd() { setter(endValue); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            UnityEngine.StandIn.PlayerLoop.TweenTick += Tick;
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2>(getter, setter, endValue, (a, b, t) => a + (b - a) * t), duration, null);
        }

        internal static Tweener Add(Tweener tween, float duration, UnityEngine.Object target)
        {
            tween.duration = duration;
            tween.target = target;
            tween.hasTarget = (object)target != null;
            tweens.Add(tween);
            return tween;
        }

        static void Tick(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.hasTarget && tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                try
                {
                    if (!tween.started)
                    {
                        tween.started = true;
                        tween.Startup();
                    }
                    tween.elapsed += deltaTime;
                    if (tween.elapsed < tween.duration)
                    {
                        tween.Apply(Evaluate(tween.ease, tween.elapsed / tween.duration));
                        continue;
                    }
                    tweens.Remove(tween);
                    tween.ApplyEnd();
                    if (tween.onComplete != null) tween.onComplete();
                }
                catch (Exception e)
                {
                    tweens.Remove(tween);
                    Debug.LogError("DOTween: tween killed after an error: " + e);
                }
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                default: return -t * (t - 2f);
            }
        }
    }
}
