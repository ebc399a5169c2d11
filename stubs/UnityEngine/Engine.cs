// Stand-in for the Unity engine (UnityEngine): the player loop that a host drives. It keeps the
// scene, calls the script messages by name, runs coroutines, invokes and delayed destruction, and
// copies object trees for Instantiate. Written for this project from Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: reset, scene loading, prefabs and the frame loop.</summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame here advances time by this fixed 0.02 s and Time.deltaTime always reads it,
        /// whereas Unity's frame time follows the real frame rate.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> enabledCalled = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loading;
        internal static double time;

        /// <summary>Counts changes of the scene's make-up (objects, components, activity), for caches.</summary>
        internal static int version;

        class PendingInvoke { public MonoBehaviour owner; public string method; public double due; }

        /// <summary>Forgets the whole scene and starts again at time 0, seeded, in play or edit mode.</summary>
        public static void Reset(int seed = 0, bool editMode = false)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); awoken.Clear(); enabledCalled.Clear(); started.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            loading = 0;
            version++;
            time = 0;
            Application.isPlaying = !editMode;
            Application.isEditor = editMode;
            Random.InitState(seed);
            Input.Reset();
            Physics2D.Reset();
        }

        /// <summary>While a scene is being built no messages are sent; EndLoad wakes the active objects.</summary>
        public static void BeginLoad() => loading++;

        public static void EndLoad()
        {
            if (--loading > 0) return;
            foreach (MonoBehaviour b in behaviours.ToArray()) Activate(b);
        }

        /// <summary>Leaves edit mode as the editor's Play button does: every behaviour starts afresh.</summary>
        public static void Play()
        {
            Application.isPlaying = true;
            awoken.Clear(); enabledCalled.Clear(); started.Clear();
            foreach (MonoBehaviour b in behaviours.ToArray()) Activate(b);
        }

        /// <summary>Keeps the object out of the scene, as a prefab: it gets no messages, its copies do.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            version++;
        }

        public static bool InScene(GameObject go) => !go.destroyed && !go.transform.root.gameObject.isPrefab;

        /// <summary>The scene's objects, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (InScene(go)) yield return go;
        }

        public static bool Matches(GameObject go, string name)
        {
            if (!name.Contains("/")) return go.name == name;
            string[] parts = name.Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        /// <summary>Runs the given seconds of frames.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: input, FixedUpdate, physics, Update, coroutines and invokes, LateUpdate, destruction.</summary>
        public static void Step()
        {
            Time.deltaTime = FrameTime;
            if (Application.isPlaying)
            {
                CallStarts();
                // FixedUpdate and the 2D physics step run exactly once per frame here, with the
                // same 0.02 s step; Unity runs them zero, one or several times per frame to keep
                // pace with its fixed timestep.
                Broadcast("FixedUpdate");
                Physics2D.Simulate(FrameTime);
                CallStarts();
                Broadcast("Update");
                RunCoroutines();
                RunInvokes();
                Broadcast("LateUpdate");
            }
            else
            {
                // In edit mode Update reaches ExecuteInEditMode behaviours on every Step here,
                // unlike Unity's editor, which calls it only when something in the scene has
                // changed; coroutines, invokes, FixedUpdate and LateUpdate do not run in this
                // branch at all.
                CallStarts();
                Broadcast("Update");
            }
            ProcessDestroys();
            Input.EndFrame();
            time += FrameTime;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            version++;
        }

        static bool Live(MonoBehaviour b)
        {
            if (b.destroyed || !InScene(b.gameObject) || !b.gameObject.activeInHierarchy) return false;
            return Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true);
        }

        static void Activate(MonoBehaviour b)
        {
            if (loading > 0 || !Live(b)) return;
            if (awoken.Add(b)) Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && enabledCalled.Add(b)) Send(b, "OnEnable");
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (enabledCalled.Remove(b)) Send(b, "OnDisable");
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!started.Contains(b) && awoken.Contains(b) && b.enabled && Live(b))
                {
                    started.Add(b);
                    Send(b, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (started.Contains(b) && b.enabled && Live(b)) Send(b, message);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message by name, private ones included; a script's exception is logged and the frame goes on.</summary>
        internal static bool Send(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Sends a message to every live behaviour on the object (used for the contact messages).</summary>
        internal static void SendToObject(GameObject go, string name, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && awoken.Contains(b) && b.enabled && Live(b)) Send(b, name, arg);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            version++;
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                Activate(b);
            }
            return c;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static List<MonoBehaviour> LiveIn(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in Tree(go))
                foreach (Component c in g.components)
                    if (c is MonoBehaviour b && Live(b)) list.Add(b);
            return list;
        }

        /// <summary>Runs a change of the hierarchy, then OnDisable / Awake and OnEnable for what it switched.</summary>
        static void ChangeActivity(GameObject go, Action change)
        {
            List<MonoBehaviour> before = LiveIn(go);
            change();
            version++;
            foreach (MonoBehaviour b in before)
                if (!Live(b))
                {
                    Deactivate(b);
                    StopCoroutines(b);
                }
            foreach (MonoBehaviour b in LiveIn(go)) Activate(b);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            ChangeActivity(go, () => go.active = value);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            version++;
            if (!(behaviour is MonoBehaviour b)) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            Vector3 scale = t.lossyScale;
            ChangeActivity(t.gameObject, () =>
            {
                if (t.parentTransform != null) t.parentTransform.children.Remove(t);
                t.parentTransform = p;
                if (p != null) p.children.Add(t);
            });
            if (!worldPositionStays) return;
            t.position = pos;
            t.rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            t.localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> entry in destroyQueue.ToArray())
                if (entry.Value <= time + 1e-6)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            version++;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>(Tree(go));
                foreach (GameObject g in tree)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour b) Deactivate(b);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && awoken.Contains(b)) Send(b, "OnDestroy");
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components) Forget(c);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    Deactivate(b);
                    if (awoken.Contains(b)) Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour b)) return;
            behaviours.Remove(b);
            awoken.Remove(b); enabledCalled.Remove(b); started.Remove(b);
            StopCoroutines(b);
            invokes.RemoveAll(i => i.owner == b);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.resumeAt = y is WaitForSeconds w ? time + w.seconds : time + FrameTime / 2;
            co.waitFor = y is Coroutine c ? c : y is IEnumerator e2 ? StartCoroutine(co.owner, e2) : null;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.resumeAt > time + 1e-6) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner) StopCoroutine(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = time + delay });
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.due > time + 1e-6 || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                if (!Send(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }


        // ---- Instantiate ----

        /// <summary>Copies the whole tree of the original: the copy's references into the tree point at the copies.</summary>
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            loading++;
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) SetParent(copy.transform, parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            else if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            loading--;
            if (loading == 0)
                foreach (object o in map.Values)
                    if (o is MonoBehaviour b) Activate(b);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour b) behaviours.Add(b);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && Copyable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object instance = RuntimeHelpers.GetUninitializedObject(value.GetType());
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal Coroutine waitFor;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;
        public static bool isEditor { get; internal set; }
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void Log(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Writes to standard output, and to Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(Convert.ToString(message), LogType.Log);
        public static void LogWarning(object message) => Write("Warning: " + message, LogType.Warning);
        public static void LogError(object message) => Write("Error: " + message, LogType.Error);
        public static void LogException(Exception e) => Write("Exception: " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e), LogType.Exception);

        static string FirstFrame(Exception e)
        {
            string s = e.StackTrace ?? "";
            int nl = s.IndexOf('\n');
            return (nl < 0 ? s : s.Substring(0, nl)).Trim();
        }

        static void Write(string text, LogType type)
        {
            Console.Out.WriteLine(text);
            // Listeners get the prefixed text, such as "Error: ...", and an empty stack trace
            // here; Unity passes the bare message as the condition and fills in the stack trace.
            Application.Log(text, "", type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is a fixed 1280 by 720 here unless the host sets it; Unity's
        /// Screen.width and Screen.height have no setter and report the actual window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    /// <summary>The project's layer names, as its Unity project settings hold them.</summary>
    public static class ProjectSettings
    {
        public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Bullet", "Train" };
    }
}
