// A stand-in for the Unity engine, not the engine: only the members the game's scripts call, doing
// the work they rely on (frames, messages, coroutines, hierarchy, box triggers, scene loads). It
// draws nothing and has no sound device. Engine.Run plays frames for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Plays each frame as a pending scene load, Start, Update, coroutine steps, overlap messages
    /// and then due destroys, with time moving a fixed 1/64 s per frame; Unity varies the step and
    /// sends trigger and collision messages before Update rather than after it.
    /// </summary>
    public enum KeyCode { W, A, S, D, Space, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(GameObject gameObject, float time)> dying = new List<(GameObject, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static bool building;
        static int frame;

        public static void Reset()
        {
            foreach (var o in objects.ToArray())
                Kill(o);
            routines.Clear();
            dying.Clear();
            touching.Clear();
            SceneManager.scenes.Clear();
            SceneManager.pending = -1;
            AudioSource.played.Clear();
            Application.quitting = false;
            frame = 0;
            Time.time = 0;
        }

        // Takes a prefab out of the scene: it stays an asset that Instantiate copies.
        public static GameObject Asset(GameObject prefab)
        {
            foreach (var o in prefab.Hierarchy())
                objects.Remove(o);
            return prefab;
        }

        // Plays frames with these keys held; they are pressed in the first one.
        public static void Run(int frames, params KeyCode[] keys)
        {
            for (int f = 0; f < frames && !Application.quitting; f++)
            {
                if (SceneManager.pending >= 0)
                    SceneManager.Load();
                Time.time = ++frame * Time.deltaTime;
                Input.held = keys;
                Input.down = f == 0 ? keys : new KeyCode[0];

                foreach (var b in Behaviours())
                    if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                foreach (var b in Behaviours())
                    if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                        Send(b, "Update");

                foreach (var r in routines.ToArray())
                    if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                        r.done = true;
                    else if (!r.done && Time.time >= r.until)
                        r.Step();
                routines.RemoveAll(r => r.done);

                Touch();

                foreach (var d in dying.ToArray())
                    if (d.time <= Time.time)
                    {
                        dying.Remove(d);
                        Kill(d.gameObject);
                    }
            }
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        static IEnumerable<Collider2D> Colliders() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled);

        /// <summary>
        /// Any two enabled colliders on different active objects get one enter message when they
        /// start to overlap; Unity also needs a Rigidbody2D on one of them and sends Stay and Exit
        /// messages, and no collider here ever pushes another away.
        /// </summary>
        static void Touch()
        {
            var all = Colliders().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int a = 0; a < all.Length; a++)
                for (int b = a + 1; b < all.Length; b++)
                {
                    var p = (all[a], all[b]);
                    if (all[a].gameObject == all[b].gameObject || !all[a].Overlaps(all[b]))
                        continue;
                    now.Add(p);
                    if (touching.Contains(p))
                        continue;
                    bool trigger = all[a].isTrigger || all[b].isTrigger;
                    var message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
                    SendAll(all[a].gameObject, message, trigger ? all[b] : new Collision2D());
                    SendAll(all[b].gameObject, message, trigger ? all[a] : new Collision2D());
                }
            touching = now;
        }

        internal static Collider2D[] OverlapPoint(Vector2 point) => Colliders().Where(c => c.Holds(point)).ToArray();

        internal static object Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        static void SendAll(GameObject o, string message, object arg)
        {
            foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                Send(b, message, arg);
        }

        // Awake, once, for each component of an active object in the scene.
        internal static void Wake(GameObject root)
        {
            foreach (var o in root.Hierarchy())
                foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.awoken && objects.Contains(o) && o.activeInHierarchy)
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                    }
        }

        internal static void Kill(GameObject o)
        {
            foreach (var g in o.Hierarchy())
            {
                objects.Remove(g);
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            o.transform.parent = null;
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator steps;
        public float until;
        public bool done;

        public void Step()
        {
            if (!steps.MoveNext())
                done = true;
            else
                until = steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion treats a destroyed object as gone: comparing one with null gives
        /// false here, whereas Unity's overloaded == makes a destroyed object equal null.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            foreach (var k in map.Values)
                for (var t = k.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(k) is Object v && map.TryGetValue(v, out var n))
                            f.SetValue(k, n);
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy's Transform takes only local position and scale, so eulerAngles starts at
            // zero; Unity copies the rotation as well.
            var g = new GameObject(o.name) { tag = o.tag, activeSelf = o.activeSelf };
            map[o] = g;
            map[o.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localScale = o.transform.localScale;
            foreach (var c in o.components.Where(c => !(c is Transform)))
            {
                // A shallow clone: lists and other reference fields stay shared with the original,
                // and a copy of a component that already woke or started keeps those flags and
                // gets no Awake or Start, while Unity gives each clone its own lists and wakes it.
                var k = (Component)c.MemberwiseClone();
                g.components.Add(k);
                map[c] = k;
            }
            foreach (var t in o.transform.children)
                Copy(t.gameObject, g.transform, map);
            return g;
        }

        /// <summary>
        /// Death sends no OnDisable or OnDestroy here, unlike Unity.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            Engine.dying.Add((obj as GameObject, Time.time + t));
        }

        /// <summary>
        /// Passing a component fails the cast here, while Unity accepts one and keeps its
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }
    }

    public class GameObject : Object
    {
        public readonly List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        internal bool activeSelf = true;
        internal bool keep;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }

        /// <summary>
        /// No OnEnable or OnDisable is ever sent here, unlike Unity; activation only wakes
        /// components that have not yet awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Engine.building)
                Engine.Wake(this);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (!Engine.building && transform != null)
                Engine.Wake(this);
            return c;
        }

        internal IEnumerable<GameObject> Hierarchy() =>
            new[] { this }.Concat(transform.children.ToArray().SelectMany(t => t.gameObject.Hierarchy()));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            Hierarchy().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public MonoBehaviour()
        {
            // Unity's serializer leaves a public list empty, not null.
            foreach (var f in GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                f.SetValue(this, Activator.CreateInstance(f.FieldType));
        }

        public void StartCoroutine(string methodName)
        {
            var r = new Routine { owner = this, name = methodName, steps = (IEnumerator)Engine.Send(this, methodName) };
            Engine.routines.Add(r);
            r.Step();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var r in Engine.routines.Where(r => r.owner == this && r.name == methodName))
                r.done = true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // Adds only the parent's world position, ignoring the parent's scale and rotation,
            // which Unity applies to a child's local position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // A new parent keeps the world position, as in Unity.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
            }
        }
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<(string clip, float volume)> played = new List<(string, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add((clip.name, volumeScale));
            Console.WriteLine($"  sound: {clip.name} at {volumeScale}");
        }
    }

    // A box around its object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal bool Holds(Vector2 p) => Overlaps(p, Vector2.zero);
        internal bool Overlaps(Collider2D other) => Overlaps(other.transform.position, other.size);

        bool Overlaps(Vector2 p, Vector2 otherSize)
        {
            Vector2 d = transform.position - (Vector3)p;
            return Math.Abs(d.x) < (size.x + otherSize.x) / 2 && Math.Abs(d.y) < (size.y + otherSize.y) / 2;
        }
    }

    public class Collision2D { }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point) => Engine.OverlapPoint(point);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime { get; } = 1f / 64;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static KeyCode[] held = new KeyCode[0], down = new KeyCode[0];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Length > 0;
    }

    public static class Application
    {
        public static bool quitting { get; internal set; }
        public static void Quit() => quitting = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("  log: " + message);
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1, a = 1 };
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public Vector2 normalized => (Vector2)((Vector3)this).normalized;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public void Normalize() => this = normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The scenes in build order, each with the code that builds it.
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int pending = -1;
        static int active = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Load()
        {
            foreach (var o in Engine.objects.ToArray())
                if (!Root(o).keep)
                    Engine.Kill(o);
            active = pending;
            pending = -1;
            Engine.building = true;
            scenes[active].build();
            Engine.building = false;
            foreach (var o in Engine.objects.ToArray())
                Engine.Wake(o);
        }

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }
    }
}
