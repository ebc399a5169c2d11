/*
 * Defines the mouse event kinds, the listener components that MouseEventProccessor finds on
 * objects under the pointer and calls Raise on, and a component that turns 2D trigger and
 * collision messages into events. Each listener subclass decides what its event carries: the
 * GameObject itself, or a component T fetched from the same object at each raise. Enabling any
 * listener touches MouseEventProccessor.Instance, so the processor exists whenever a listener is
 * active.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Events
{
    public enum MouseEventType
    {
        MOUSE_DOWN,
        /// <summary>
        /// DOWN shares its value with MOUSE_DOWN, and MOUSE_CLICK with CLICK, so a switch may name
        /// only one of each pair as a case label.
        /// </summary>
        DOWN = MOUSE_DOWN,
        PRESSED,
        UP,
        CLICK,
        MOUSE_CLICK = CLICK,
        ENTER,
        OVER,
        EXIT
    }

    /// <summary>
    /// A component that receives the mouse events MouseEventProccessor sends to its object (the
    /// object needs its own collider).
    /// </summary>
    public abstract class MouseEventListener : MonoBehaviour
    {
        /// <summary>
        /// Subclasses that override this must call base.OnEnable, or enabling them does not create
        /// the processor.
        /// </summary>
        protected virtual void OnEnable()
        {
            // Reading the property is enough, because its getter creates the processor when there
            // is none.
            _ = MouseEventProccessor.Instance;
        }

        internal abstract void Raise(MouseEventType type);
    }

    /// <summary>Reports mouse events with its GameObject.</summary>
    public class MouseEventSystem : MouseEventListener
    {
        public event UnityAction<GameObject, MouseEventType> MouseEvent;

        internal override void Raise(MouseEventType type)
        {
            MouseEvent?.Invoke(gameObject, type);
        }
    }

    /// <summary>Reports mouse events with the T component of its object.</summary>
    public class GenericMouseEvent<T> : MouseEventListener where T : Component
    {
        public event UnityAction<T, MouseEventType> MouseEvent;

        internal override void Raise(MouseEventType type)
        {
            // T is looked up at each event, so handlers receive null when the object has no T.
            MouseEvent?.Invoke(GetComponent<T>(), type);
        }
    }

    public class SequenceMouseEvent : GenericMouseEvent<EduUtils.Visual.ObjectSequence>
    {
    }

    /// <summary>Turns the 2D contact messages of its object into events.</summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public event UnityAction<ColliderEventSystem, Collider2D> TriggerEntered;
        public event UnityAction<ColliderEventSystem, Collider2D> TriggerExited;
        public event UnityAction<ColliderEventSystem, Collider2D> ColliderEntered;

        private void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered?.Invoke(this, other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            TriggerExited?.Invoke(this, other);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // collision.collider is the other object's collider, which matches what the two
            // trigger events pass.
            ColliderEntered?.Invoke(this, collision.collider);
        }
    }

    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            // An existing T is returned as it is, so repeated calls add only one component.
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
