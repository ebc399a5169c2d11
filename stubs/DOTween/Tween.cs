// A small working replacement for DOTween (DG.Tweening), written for this project.
// This file holds the tween itself: its settings, its clock and how it ends.

using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>Easing curves: the games use only Linear.</summary>
    public enum Ease
    {
        Linear
    }

    /// <summary>Restart begins every loop at the start value; Yoyo goes back and forth.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// A running animation. Time is counted from the end of its delay; the start value is read
    /// at that moment, and the value is then written every frame until the loops are done.
    /// </summary>
    public abstract class Tween
    {
        // Frame times do not add up exactly (0.02 * 25 is not quite 0.5 in floats), so a delay or
        // a duration this close to its end counts as over.
        const float Epsilon = 1e-5f;

        // Settings.
        internal object id;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;

        // What the tween animates: target is checked for destruction (when hasTarget), and
        // setup reads the start value and returns the writer of a progress (0 = start, 1 = end).
        internal readonly UnityEngine.Object target;
        readonly bool hasTarget;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        // State.
        internal bool alive = true;
        internal bool started;
        float elapsed;

        internal Tween(UnityEngine.Object target, bool hasTarget, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.hasTarget = hasTarget;
            this.duration = duration;
            this.setup = setup;
        }

        internal bool TargetAlive
        {
            get { return !hasTarget || target != null; }
        }

        /// <summary>Moves the tween forward by dt seconds (called once a frame by DOTween).</summary>
        internal void Advance(float dt)
        {
            if (!alive)
            {
                return;
            }
            if (!TargetAlive)
            {
                DOTween.Remove(this);
                return;
            }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > Epsilon)
                {
                    return;
                }
                dt = Math.Max(-delay, 0f);
                delay = 0;
            }
            Start();
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops - Epsilon)
            {
                Finish();
                return;
            }
            apply(ProgressAt(elapsed));
        }

        void Start()
        {
            if (!started)
            {
                started = true;
                apply = setup();
            }
        }

        // Writes the exact value of the end of the last loop, then calls OnComplete once.
        void Finish()
        {
            bool endsBackwards = loopType == LoopType.Yoyo && loops % 2 == 0;
            apply(endsBackwards ? 0f : 1f);
            DOTween.Remove(this);
            if (onComplete != null)
            {
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: an error inside OnComplete was taken care of: " + e.GetType().Name + ": " + e.Message);
                }
            }
        }

        // Progress (0 = start value, 1 = end value) after time seconds, loops included.
        float ProgressAt(float time)
        {
            if (duration <= 0)
            {
                return 1f;
            }
            int loop = (int)(time / duration);
            float t = (time - loop * duration) / duration;
            t = Math.Min(Math.Max(t, 0f), 1f);
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            // Every ease is played linearly, so the progress is the time fraction itself.
            return backwards ? 1f - t : t;
        }
    }

    /// <summary>A tween that animates one value from its start to an end value.</summary>
    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, bool hasTarget, float duration, Func<Action<float>> setup)
            : base(target, hasTarget, duration, setup)
        {
        }
    }
}
