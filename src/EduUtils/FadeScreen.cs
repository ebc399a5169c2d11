/*
 * Creates and runs a black sprite cover that keeps the main camera's x and y in each LateUpdate.
 * Update steps through the phases held in the phase field and counts elapsed seconds afresh in
 * each phase. On every transition, enter resets the count and raises FadeEvent, so listeners see
 * IN, VISIBLE, OUT and INVISIBLE in that order. Nothing moves until FadeInOut is called.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Visual.FadeScreen
{
    public enum FadeState
    {
        INVISIBLE,
        IN,
        VISIBLE,
        /// <summary>
        /// FULL equals VISIBLE, so CreateFadeScreen(FadeState.FULL, …) also starts covered.
        /// </summary>
        FULL = VISIBLE,
        OUT
    }

    /// <summary>
    /// A black full-screen cover that follows the main camera. FadeInOut covers the screen,
    /// holds, then clears it, raising FadeEvent at each state. Timed with Time.deltaTime in
    /// Update, so DOTween.KillAll() does not stop it.
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        private enum Phase
        {
            Idle,
            Covering,
            Holding,
            Uncovering
        }

        public event UnityAction<FadeScreen, FadeState> FadeEvent;

        private SpriteRenderer cover;
        private Phase phase = Phase.Idle;
        private float fadeTime;
        private float holdTime;
        private float elapsed;

        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer)
        {
            GameObject go = new GameObject("FadeScreen");
            go.transform.localScale = new Vector3(1000f, 1000f, 1f);
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sortingLayerName = sortingLayer;
            // 32767 is the highest sorting order, so the cover draws above every other renderer in
            // the same sorting layer.
            renderer.sortingOrder = short.MaxValue;
            FadeScreen screen = go.AddComponent<FadeScreen>();
            screen.cover = renderer;
            // Only VISIBLE starts opaque, but the phase stays Idle either way, so no event is
            // raised until FadeInOut.
            screen.setAlpha(state == FadeState.VISIBLE ? 1f : 0f);
            screen.followCamera();
            return screen;
        }

        /// <summary>
        /// Covers the screen over fadeTime (IN, then VISIBLE), holds holdTime, then clears it over
        /// fadeTime (OUT, then INVISIBLE). A new call restarts the cycle.
        /// </summary>
        public void FadeInOut(float fadeTime, float holdTime)
        {
            this.fadeTime = fadeTime;
            this.holdTime = holdTime;
            // A restart during Uncovering makes the alpha jump down, because the next Update sets
            // it from progress starting at 0. For example, alpha 0.8 becomes deltaTime / fadeTime.
            elapsed = 0f;
            phase = Phase.Covering;
            raise(FadeState.IN);
        }

        private void Update()
        {
            if (phase == Phase.Idle)
            {
                return;
            }
            // Time left over past the end of a phase is not carried into the next, because enter
            // sets elapsed back to 0.
            elapsed += Time.deltaTime;
            if (phase == Phase.Covering)
            {
                // With fadeTime 0.5 and elapsed 0.25, alpha is 0.5. On the last frame progress
                // returns 1, so Holding keeps a fully opaque cover.
                setAlpha(progress(fadeTime));
                if (done(fadeTime))
                {
                    enter(Phase.Holding, FadeState.VISIBLE);
                }
            }
            else if (phase == Phase.Holding)
            {
                if (done(holdTime))
                {
                    enter(Phase.Uncovering, FadeState.OUT);
                }
            }
            else if (phase == Phase.Uncovering)
            {
                // progress returns 1 on the last frame, so the cover ends fully clear before
                // INVISIBLE is raised.
                setAlpha(1f - progress(fadeTime));
                if (done(fadeTime))
                {
                    enter(Phase.Idle, FadeState.INVISIBLE);
                }
            }
        }

        private void enter(Phase next, FadeState state)
        {
            phase = next;
            elapsed = 0f;
            raise(state);
        }

        // A small tolerance keeps float sums of Time.deltaTime from costing an extra frame.
        private bool done(float duration)
        {
            // With duration 1, an elapsed of 0.99995 already counts as done.
            return elapsed + 0.0001f >= duration;
        }

        private float progress(float duration)
        {
            // A duration of zero or less gives 1 at once, with no division by zero, so fadeTime 0
            // finishes the phase on its first Update.
            return duration <= 0f || done(duration) ? 1f : Mathf.Clamp01(elapsed / duration);
        }

        private void raise(FadeState state)
        {
            FadeEvent?.Invoke(this, state);
        }

        private void setAlpha(float alpha)
        {
            if (cover == null)
            {
                // This covers a FadeScreen added without CreateFadeScreen. If the object has no
                // SpriteRenderer, alpha changes are ignored.
                cover = GetComponent<SpriteRenderer>();
            }
            if (cover != null)
            {
                cover.color = new Color(0f, 0f, 0f, alpha);
            }
        }

        /// <summary>
        /// LateUpdate runs after every Update, so camera moves made in Update are followed in the
        /// same frame.
        /// </summary>
        private void LateUpdate()
        {
            followCamera();
        }

        private void followCamera()
        {
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector3 camPosition = cam.transform.position;
                // The cover keeps its own z, so only its x and y track the camera.
                transform.position = new Vector3(camPosition.x, camPosition.y, transform.position.z);
            }
        }
    }
}
