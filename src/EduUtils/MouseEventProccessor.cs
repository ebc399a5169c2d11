/*
 * A single processor, created on demand by Instance, turns the left mouse button and the pointer
 * position into listener events. Each Update maps the pointer through the main camera to a world
 * point and picks the topmost Collider2D object that has an enabled listener. Between frames it
 * keeps the object hovered and the object pressed. All events pass through send, which calls Raise
 * on the object's enabled listeners. Without a main camera nothing is sent, and the hovered and
 * pressed objects keep their values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Each frame finds the topmost listening object under the pointer and sends it mouse events:
    /// MOUSE_DOWN on press, PRESSED while held, UP on release and CLICK when released over the
    /// pressed object; with captureMouseMouveEvents also ENTER, OVER and EXIT.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        /// <summary>
        /// A destroyed processor compares equal to null under Unity's ==, so Instance then creates
        /// a new one.
        /// </summary>
        private static MouseEventProccessor instance;

        /// <summary>
        /// When this is off, ENTER, OVER and EXIT are not sent, but hovered is still tracked so
        /// that CLICK works.
        /// </summary>
        public bool captureMouseMouveEvents;

        private GameObject hovered;
        /// <summary>
        /// The object under the pointer at press time. It stays set until release, even if the
        /// pointer leaves it.
        /// </summary>
        private GameObject pressed;

        /// <summary>The processor, created on a hidden object when there is none.</summary>
        public static MouseEventProccessor Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("[MouseEventProccessor]");
                    // The object is hidden from the hierarchy window only. It still runs.
                    go.hideFlags = HideFlags.HideInHierarchy;
                    instance = go.AddComponent<MouseEventProccessor>();
                }
                return instance;
            }
        }

        private void Update()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Vector3 world = cam.ScreenToWorldPoint(Input.mousePosition);
            GameObject over = findTopmost(new Vector2(world.x, world.y));

            // ReferenceEquals is used instead of Unity's ==. A destroyed hovered object therefore
            // still counts as a change when nothing is under the pointer, and send drops the EXIT
            // meant for it.
            if (!ReferenceEquals(over, hovered))
            {
                GameObject old = hovered;
                hovered = over;
                if (captureMouseMouveEvents)
                {
                    // EXIT goes out before ENTER. send ignores null, so moving in from empty space
                    // sends only ENTER.
                    send(old, MouseEventType.EXIT);
                    send(over, MouseEventType.ENTER);
                }
            }
            if (captureMouseMouveEvents)
            {
                // OVER is also sent on the frame of ENTER, and on every frame after it while the
                // pointer stays.
                send(hovered, MouseEventType.OVER);
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A press over empty space sets pressed to null, so the PRESSED and UP events of
                // that press go nowhere.
                pressed = hovered;
                send(pressed, MouseEventType.MOUSE_DOWN);
            }
            else if (Input.GetMouseButton(0))
            {
                // The else means PRESSED is never sent on the frame of MOUSE_DOWN.
                send(pressed, MouseEventType.PRESSED);
            }
            // This is not an else, so a press and release in the same frame send MOUSE_DOWN, UP
            // and CLICK.
            if (Input.GetMouseButtonUp(0))
            {
                GameObject released = pressed;
                pressed = null;
                send(released, MouseEventType.UP);
                // Press on A, move to B and release: A gets UP but no CLICK, and B gets nothing.
                if (ReferenceEquals(released, hovered))
                {
                    send(released, MouseEventType.CLICK);
                }
            }
        }

        /// <summary>
        /// The object under point with an enabled listener: smallest z first, then the deeper
        /// object in the hierarchy.
        /// </summary>
        private static GameObject findTopmost(Vector2 point)
        {
            GameObject best = null;
            float bestZ = 0f;
            int bestDepth = 0;
            foreach (Collider2D hit in Physics2D.OverlapPointAll(point))
            {
                // Objects with no enabled listener are skipped, so they never hide a listening
                // object behind them.
                if (hit == null || listenersOf(hit.gameObject).Count == 0)
                {
                    continue;
                }
                float z = hit.transform.position.z;
                int depth = depthOf(hit.transform);
                // The smaller z wins: z -1 beats z 0. At equal z, an object at depth 3 beats one
                // at depth 1.
                if (best == null || z < bestZ || (z == bestZ && depth > bestDepth))
                {
                    best = hit.gameObject;
                    bestZ = z;
                    bestDepth = depth;
                }
            }
            return best;
        }

        private static int depthOf(Transform t)
        {
            int depth = 0;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                depth++;
            }
            return depth;
        }

        private static List<MouseEventListener> listenersOf(GameObject go)
        {
            List<MouseEventListener> result = new List<MouseEventListener>();
            // GetComponents also returns disabled listeners, hence the enabled filter.
            foreach (MouseEventListener listener in go.GetComponents<MouseEventListener>())
            {
                if (listener != null && listener.enabled)
                {
                    result.Add(listener);
                }
            }
            return result;
        }

        /// <summary>Sends the event to every enabled listener of a live object.</summary>
        private static void send(GameObject go, MouseEventType type)
        {
            if (go == null)
            {
                return;
            }
            foreach (MouseEventListener listener in listenersOf(go))
            {
                // The list is taken before any Raise. If a handler destroys the object, the
                // remaining listeners are skipped.
                if (go == null)
                {
                    return;
                }
                // A listener disabled by an earlier handler in the same send is skipped.
                if (listener != null && listener.enabled)
                {
                    listener.Raise(type);
                }
            }
        }
    }
}
