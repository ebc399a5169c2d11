/*
 * Small scene helpers that share no state. ScalingBar turns a clamped percentage into the x scale
 * of its transform. ParticleSystemCleaner destroys its object after the particle duration.
 * FollowerCam copies the target's height each frame. EDUCam finds or adds the single helper on the
 * main camera. Geom.launchObj places an object and sets its Rigidbody2D velocity.
 */
using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>A bar whose width (localScale.x) shows a percentage, 0..100.</summary>
    public class ScalingBar : MonoBehaviour
    {
        [SerializeField]
        private float currentPrecentage = 100f;

        public float precentage
        {
            get { return currentPrecentage; }
            set
            {
                // Example: 150 is clamped to 100 and gives scale.x 1; 25 gives 0.25. The other
                // scale axes are kept.
                currentPrecentage = Mathf.Clamp(value, 0f, 100f);
                Vector3 scale = transform.localScale;
                scale.x = currentPrecentage / 100f;
                transform.localScale = scale;
            }
        }

        private void Awake()
        {
            // Runs the setter so that the value set in the inspector is clamped and shown from the
            // start.
            precentage = currentPrecentage;
        }

        public static float calculatePrecentage(float value, float max)
        {
            // Guards the division. The result is not clamped: value 150 with max 100 gives 150,
            // which only the setter limits to 100.
            if (max == 0f)
            {
                return 0f;
            }
            return value / max * 100f;
        }
    }

    /// <summary>Removes its effect object once its particle system has played.</summary>
    public class ParticleSystemCleaner : MonoBehaviour
    {
        private void Start()
        {
            // Used when no ParticleSystem is found on the object or its children.
            float duration = 1f;
            ParticleSystem particles = GetComponent<ParticleSystem>();
            if (particles == null)
            {
                particles = GetComponentInChildren<ParticleSystem>();
            }
            if (particles != null)
            {
                duration = particles.duration;
            }
            Destroy(gameObject, duration);
        }
    }

    /// <summary>While enabled, keeps its height on the target's height (x and z stay).</summary>
    public class FollowerCam : MonoBehaviour
    {
        public Transform target;
        public bool followOnY;

        /// <summary>
        /// LateUpdate runs after every Update, so a move the target made this frame is already in
        /// its position.
        /// </summary>
        private void LateUpdate()
        {
            if (!followOnY || target == null)
            {
                return;
            }
            Vector3 position = transform.position;
            position.y = target.position.y;
            transform.position = position;
        }
    }

    /// <summary>The game camera's helper; Instance gives its Camera.</summary>
    public class EDUCam : MonoBehaviour
    {
        private static EDUCam instance;
        private Camera attached;

        public static EDUCam Instance
        {
            get
            {
                if (instance == null)
                {
                    // An existing EDUCam anywhere in the scene comes first. One is added to the
                    // main camera only when none is found, and the result is null if there is no
                    // main camera either.
                    instance = FindObjectOfType<EDUCam>();
                }
                if (instance == null && Camera.main != null)
                {
                    instance = Camera.main.gameObject.AddComponent<EDUCam>();
                }
                return instance;
            }
        }

        public Camera attachedCamera
        {
            get
            {
                if (attached == null)
                {
                    // Cached, but looked up again while the result is null, including when the
                    // object has no Camera.
                    attached = GetComponent<Camera>();
                }
                return attached;
            }
        }
    }

    public static class Geom
    {
        /// <summary>Puts the object at from and sends its Rigidbody2D toward to at speed.</summary>
        public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float speed)
        {
            // The position is set even when there is no Rigidbody2D.
            obj.transform.position = from;
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                // The speed is along the straight line to the target. z is dropped, and when to
                // equals from the normalized vector is zero, so the body stops.
                Vector3 velocity = (to - from).normalized * speed;
                body.velocity = new Vector2(velocity.x, velocity.y);
            }
        }
    }
}
