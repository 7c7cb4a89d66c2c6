// Stand-in for DOTween's tweens (Tween, Tweener, TweenCallback, Ease): values interpolated over the frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Called when a tween ends.</summary>
    public delegate void TweenCallback();

    /// <summary>The easing curves a tween can take (DOTween's default is OutQuad).</summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    /// <summary>A running tween, moved on each frame by the hidden TweenDriver.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal bool active = true;

        /// <summary>Advances by <paramref name="deltaTime"/> seconds; false once the tween has ended.</summary>
        internal bool Step(float deltaTime)
        {
            if (!active)
            {
                return false;
            }

            if (!TargetAlive())
            {
                active = false;
                return false;
            }

            if (!started)
            {
                started = true;
                Begin();
            }

            elapsed += deltaTime;
            if (elapsed < duration)
            {
                Apply(Evaluate(elapsed / duration));
                return true;
            }

            Complete();
            return false;
        }

        private bool started;

        private void Complete()
        {
            if (!started)
            {
                started = true;
                Begin();
            }

            active = false;
            Apply(1f);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private float Evaluate(float t)
        {
            t = Mathf.Clamp01(t);
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                default:
                    return t;
            }
        }

        /// <summary>Reads the start value (on the first frame, as DOTween does).</summary>
        protected abstract void Begin();

        /// <summary>Sets the value for the eased progress <paramref name="t"/> (0..1).</summary>
        protected abstract void Apply(float t);

        /// <summary>False once the tweened object is destroyed.</summary>
        protected abstract bool TargetAlive();
    }

    /// <summary>A tween of one value of one target, between the value it finds when it starts and an end value.</summary>
    public class Tweener : Tween
    {
        private readonly Func<bool> alive;
        private readonly Action begin;
        private readonly Action<float> apply;

        internal Tweener(float duration, Func<bool> alive, Action begin, Action<float> apply)
        {
            this.duration = Mathf.Max(0f, duration);
            this.alive = alive;
            this.begin = begin;
            this.apply = apply;
            TweenDriver.Add(this);
        }

        protected override void Begin()
        {
            begin();
        }

        protected override void Apply(float t)
        {
            apply(t);
        }

        protected override bool TargetAlive()
        {
            return alive();
        }
    }

    /// <summary>The chained settings of a tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
