// A small working replacement for DOTween (DG.Tweening), written for this project.
// This file holds the chained settings (SetEase, SetLoops, ...), Kill, and the shortcuts on
// Transform and SpriteRenderer.

using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Takes the ease and leaves it: every ease is played linearly.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        /// <summary>Plays the tween loops times (-1 = endless).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        /// <summary>Tags the tween so DOTween.IsTweening can find it.</summary>
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        /// <summary>Waits delay seconds before the first loop.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>Called once when the last loop ends (never for endless loops or silent kills).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween without completing it; complete is taken and left (the games pass
        /// false). A null or already dead tween is ignored.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                DOTween.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 start = target.position;
                return p => target.position = Lerp(start, endValue, p);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return MoveY(target, endValue, duration, false);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return MoveY(target, endValue, duration, true);
        }

        /// <summary>Tweens only the y of the position (local or world), leaving x and z free.</summary>
        static Tweener MoveY(Transform target, float endValue, float duration, bool local)
        {
            return Make(target, duration, () =>
            {
                float start = local ? target.localPosition.y : target.position.y;
                return p =>
                {
                    Vector3 position = local ? target.localPosition : target.position;
                    position.y = Lerp(start, endValue, p);
                    if (local) target.localPosition = position;
                    else target.position = position;
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p => target.localScale = Lerp(start, endValue, p);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Rotates to the euler angles endValue, taking the short way on each axis (never more
        /// than 180 degrees).
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 end = new Vector3(
                    start.x + ShortAngle(endValue.x - start.x),
                    start.y + ShortAngle(endValue.y - start.y),
                    start.z + ShortAngle(endValue.z - start.z));
                return p => target.rotation = Quaternion.Euler(Lerp(start, end, p));
            });
        }

        /// <summary>
        /// Moves localPosition to endValue in numJumps arcs of height jumpPower above the
        /// straight path. snapping is taken and left: the positions are never rounded.
        /// </summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(numJumps, 1);
            return Make(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return p =>
                {
                    Vector3 position = Lerp(start, endValue, p);
                    float arc = p * jumps;
                    arc -= (float)Math.Floor(arc);
                    position.y += jumpPower * 4f * arc * (1f - arc);
                    target.localPosition = position;
                };
            });
        }

        /// <summary>Tweens only the alpha of the renderer's color.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float start = target.color.a;
                return p =>
                {
                    Color color = target.color;
                    color.a = Lerp(start, endValue, p);
                    target.color = color;
                };
            });
        }

        static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            return DOTween.Add(new Tweener(target, true, duration, setup));
        }

        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        }

        // Wraps an angle difference into [-180, 180).
        static float ShortAngle(float degrees)
        {
            degrees %= 360f;
            if (degrees >= 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }
    }
}
