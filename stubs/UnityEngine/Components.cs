// Stand-in for the Unity engine (UnityEngine): camera, renderers, animation, particles and audio as
// plain holders of their state. Nothing is drawn or heard; the host prints the state instead.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Orthographic: maps screen pixels to world units around its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always orthographic, and the camera's rotation is ignored. Unity instead uses the
        /// camera's real projection, perspective included, and its rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / pixelHeight - 0.5f) * 2f * orthographicSize,
                               c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth,
                               ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * pixelHeight,
                               p.z - c.z);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(string name)
        {
            Sprite s = new Sprite();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [System.NonSerialized] Material ownMaterial;

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
            set { ownMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                if (points.Count > value) points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Count; i++) points[i] = positions[i];
        }

    }

    /// <summary>Remembers the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        public string currentState;
        /// <summary>
        /// Only stores the state name and animates nothing, unlike Unity, which plays the state.
        /// </summary>
        public void Play(string stateName) => currentState = stateName;
    }

    /// <summary>Only its duration, which ParticleSystemCleaner waits for.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip { length = (float)lengthSamples / frequency };
            clip.name = name;
            return clip;
        }
    }

    /// <summary>Playing until its clip's length has passed (for ever when it loops).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [System.NonSerialized] float playedAt = -1;

        public bool isPlaying => clip != null && playedAt >= 0 && (loop || Time.time < playedAt + clip.length);
        public void Play() => playedAt = Time.time;
        public void Stop() => playedAt = -1;
    }
}
