// A small working replacement for DOTween (DG.Tweening), written for this project.
// This file holds the list of live tweens and the hidden object that advances them every frame.

using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;
        static bool runnerCreated;

        /// <summary>Tweens a float reached through a getter and a setter; it has no target.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, false, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            }));
        }

        /// <summary>True while a live tween has this id (compared with Equals).</summary>
        public static bool IsTweening(object id)
        {
            DropTweensOfDestroyedRunner();
            foreach (Tween t in tweens)
            {
                if (t.alive && t.TargetAlive && Equals(t.id, id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Kills every tween without completing it.</summary>
        public static void KillAll()
        {
            foreach (Tween t in tweens.ToArray())
            {
                Remove(t);
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            DropTweensOfDestroyedRunner();
            if (!runnerCreated)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
                runnerCreated = true;
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.alive = false;
            tweens.Remove(tween);
        }

        // Called by the hidden object once a frame. New tweens and kills made from inside a
        // callback only touch the list, never the copy being walked.
        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.Advance(dt);
            }
        }

        // The engine destroys every object when its state is reset between runs; the tweens of
        // the previous run go with their hidden object and a new one is made on the next tween.
        static void DropTweensOfDestroyedRunner()
        {
            if (runnerCreated && runner == null)
            {
                foreach (Tween t in tweens)
                {
                    t.alive = false;
                }
                tweens.Clear();
                runner = null;
                runnerCreated = false;
            }
        }
    }

    /// <summary>The component on the hidden "[DOTween]" object that drives all tweens.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
