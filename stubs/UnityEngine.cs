// Stand-in for the Unity engine, which can't run here: not the engine, only what the game's scripts
// call, plus the frame loop (Engine) that the host program drives. Objects, components, transforms,
// the life cycle (Awake, Start, Update, coroutines), PlayerPrefs, Resources and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement { }

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destroys at once and calls no OnDestroy in this stub, unlike Unity, which puts off
        /// destruction to the end of the frame and then calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !c.destroyed) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the object through scene loads;
        /// Engine.Clear destroys it with every other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// The rotation is ignored in this stub, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.AwakeTree();
            return copy;
        }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, where Unity gives a plain Transform
            // to an object made this way.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (inScene) Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is called in this stub, unlike Unity, which calls them when an
        /// object's active state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) AwakeTree();
            else Engine.StopInactiveCoroutines();
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy) Engine.Awake(component);
            return component;
        }

        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) Engine.Awake(c);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }

        internal GameObject Copy()
        {
            var copy = new GameObject(name) { active = active };
            copy.transform.CopyFrom(transform);
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.Reparent(copy.transform);
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            transform.Reparent(null);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal virtual Component Clone()
        {
            var clone = (Component)MemberwiseClone();
            clone.awoken = clone.started = false;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing in this stub, where Unity returns a Coroutine handle that StopCoroutine
        /// can take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        /// <summary>
        /// A plain field in this stub, so moving or reparenting a parent leaves its children's
        /// positions as they were, unlike Unity, where position is the world position worked out
        /// through the parents.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored in this stub, unlike Unity, which uses it to choose
        /// between keeping the world or the local position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Reparent(newParent);
            gameObject.AwakeTree();
        }

        internal void Reparent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal virtual void CopyFrom(Transform other)
        {
            position = other.position;
            localScale = other.localScale;
            eulerAngles = other.eulerAngles;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            anchoredPosition = ((RectTransform)other).anchoredPosition;
            sizeDelta = ((RectTransform)other).sizeDelta;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds no components in this stub, where Unity's identity is the rotation with w of 1 and
        /// x, y and z of 0.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Camera : Behaviour
    {
        // A fixed orthographic camera: a 720 x 1280 pixel screen, 128 pixels to a world unit,
        // the world's origin at the screen's centre.
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            new Vector3((position.x - 360f) / 128f, (position.y - 640f) / 128f, position.z);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysThisFrame.Contains(key);
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.HasQuit = true;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        /// <summary>
        /// Never returns max in this stub, because NextDouble stays below 1, unlike Unity's float
        /// Range, which includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        public int width, height;
    }

    public static class ScreenCapture
    {
        // No renderer here: the capture is a blank texture of the screen's size.
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D { name = "Screenshot", width = 720, height = 1280 };
    }

    public static class PlayerPrefs
    {
        // Kept in memory, written on Save to a file beside the program and read back at the next start.
        public static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static readonly Dictionary<string, object> values = Load();

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        public static void Save() => File.WriteAllLines(FilePath, values.Select(kv =>
            kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));

        private static Dictionary<string, object> Load()
        {
            var loaded = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return loaded;
            foreach (string[] parts in File.ReadAllLines(FilePath).Select(line => line.Split('\t')).Where(p => p.Length == 3))
            {
                loaded[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                                                     : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            return loaded;
        }
    }

    public static class Resources
    {
        // Text assets come from the Resources folder beside the program. The art is missing: a sprite
        // or a prefab is a blank placeholder named after the path's last part.
        public static T Load<T>(string path) where T : Object
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
                return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) } as T;
            }
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = name } as T;
            if (typeof(T) == typeof(GameObject)) return new GameObject(name, false) as T;
            return null;
        }
    }

    /// <summary>
    /// The engine's frame loop, driven by the host: fixed frames of 1/60 s, Start before a behaviour's
    /// first Update, coroutines resumed by what they yield, keys, pause and quit.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        public static bool HasQuit { get; internal set; }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public float resumeAt;
        }

        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        public static void Seconds(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Destroys every object and starts the clock again, so that a new scene starts fresh.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
            routines.Clear();
            keysPressed.Clear();
            frame = 0;
            Time.realtimeSinceStartup = 0f;
            HasQuit = false;
        }

        private static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime;
            Time.realtimeSinceStartup = frame * FrameTime;
            keysThisFrame = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "Update");

            foreach (Routine r in routines.Where(r => r.wait is WaitForSeconds ? Time.realtimeSinceStartup >= r.resumeAt - 1e-4f
                                                                                  : r.wait == null && r.frame < frame).ToArray()) Resume(r);
            foreach (Routine r in routines.Where(r => r.wait is WaitForEndOfFrame).ToArray()) Resume(r);
            keysThisFrame.Clear();
        }

        private static MonoBehaviour[] Behaviours() => objects.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, method, args);
        }

        internal static void Awake(Component component)
        {
            if (component.awoken) return;
            component.awoken = true;
            if (component is MonoBehaviour b) Call(b, "Awake");
        }

        private static void Call(MonoBehaviour target, string name, params object[] args)
        {
            if (target.destroyed || !target.gameObject.activeInHierarchy) return;
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        internal static void StopInactiveCoroutines() => routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);

        private static void Resume(Routine routine)
        {
            if (!routines.Contains(routine)) return;
            if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy || !routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.wait = routine.body.Current;
            routine.frame = frame;
            if (routine.wait is WaitForSeconds w) routine.resumeAt = Time.realtimeSinceStartup + w.seconds;
        }
    }
}
