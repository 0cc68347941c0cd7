// Stand-in for the Unity engine (UnityEngine): not the engine itself, but a plain replacement with
// the members that the game's scripts call, and the engine's running part that the host
// (examples/Play) drives through Engine: the frame loop, trigger contacts, particle hits and scene
// loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// This copy gets no Awake or OnEnable call, unlike Unity, where Instantiate calls them on
        /// an active copy before it returns. Only Start runs later, from the frame loop.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => original.Clone(null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = original.Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A Transform subclass among the types (RectTransform) becomes the object's transform.</summary>
        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = (Transform)Bind((Component)Activator.CreateInstance(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform)));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
            Engine.objects.Add(this);
        }

        Component Bind(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Only sets the flag and sends no OnEnable or OnDisable, which Unity would call.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public Component AddComponent(Type type) => Bind((Component)Activator.CreateInstance(type));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>This object's and its descendants' components, from active objects only.</summary>
        public T[] GetComponentsInChildren<T>() => Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>Calls the method by name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently. With default options, Unity logs
            // an error when a message has no receiver.
            foreach (var behaviour in GetComponents<MonoBehaviour>())
                Engine.Call(behaviour, methodName, value);
        }

        /// <summary>A copy with its children and a copy of each component, none of them started.</summary>
        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.components.Clear();
            foreach (var component in components)
                copy.Bind(component.Copy());
            copy.transform = (Transform)copy.components[0];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            if (parent != null)
                copy.transform.SetParent(parent, false);
            foreach (var child in transform.children.ToList())
                child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        /// <summary>
        /// A shallow copy: fields that point at objects inside the copied hierarchy still point at
        /// the originals, whereas Unity's Instantiate remaps such references to the copies.
        /// </summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Engine's loop sends only Start, FixedUpdate and Update, plus trigger and particle
        /// messages. Nothing here calls Awake, OnEnable or LateUpdate, unlike Unity.
        /// </summary>
        internal bool started;

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        public Vector3 position
        {
            // The world position is the plain sum of the ancestors' local positions, ignoring
            // their rotation and scale, which Unity applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// Matches only a direct child's exact name, so a path such as "btnYes/Text" finds nothing
        /// here, though Unity's Find follows it.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>
        /// An exact comparison, unlike Unity, where == is true for nearly equal vectors.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector2 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        /// <summary>
        /// Prints only x and y, dropping z, which Unity's Vector3 includes.
        /// </summary>
        public override string ToString() => ((Vector2)this).ToString();
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle * Mathf.Deg2Rad / 2;
            var n = axis / axis.magnitude * (float)Math.Sin(half);
            return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(half));
        }

        /// <summary>Rotates about z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            var dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa = 1 - t, wb = t;
            if (dot < 0.9995f)
            {
                var theta = Math.Acos(dot);
                wa = (float)(Math.Sin(wa * theta) / Math.Sin(theta));
                wb = (float)(Math.Sin(wb * theta) / Math.Sin(theta));
            }
            var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            var length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        /// <summary>Angles in degrees from 0 to 360, in Unity's z, x, y order.</summary>
        public Vector3 eulerAngles => new Vector3(
            Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
            Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

        static float Degrees(double radians) => (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public const float Deg2Rad = 0.01745329f;
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { Escape, KeypadPlus, KeypadMinus }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Set by the host: held keys (KeyCode names), buttons ("Up", "Down", "Left", "Right") and "Mouse0".</summary>
    public static class Input
    {
        /// <summary>
        /// KeyCode names are kept in these sets. The enum's numeric values here are not Unity's
        /// (Escape is 27 there).
        /// </summary>
        static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), down = new HashSet<string>();
        public static Vector3 mousePosition;
        /// <summary>
        /// Settable by the host here, but read-only in Unity.
        /// </summary>
        public static Touch[] touches = new Touch[0];

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        /// <summary>
        /// A name never held gives false, while Unity throws for a button that the input settings
        /// do not define.
        /// </summary>
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static void Release(string name) => held.Remove(name);

        public static void Hold(string name)
        {
            if (held.Add(name))
                pressed.Add(name);
        }

        /// <summary>What went down since the last frame reads as down in this one.</summary>
        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<string>();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280×720, whereas Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Does not check the camera's enabled flag, though Unity returns the first enabled camera
        /// with the tag.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Ignores camera rotation, which Unity applies. With size 3.6 a pixel is 7.2/720 =
            // 0.01 units, so the screen point (0, 0) from a camera at (0, 0, -10) gives (-6.4,
            // -3.6, -10).
            var unitsPerPixel = orthographicSize * 2 / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }
    }

    /// <summary>Unity's six default quality levels.</summary>
    public static class QualitySettings
    {
        static int level = 5;
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        /// <summary>
        /// applyExpensiveChanges is ignored, nothing is applied, and the index is stored without a
        /// range check.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public enum SystemLanguage { English, Portuguese }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fireman");

        /// <summary>From the process's culture: Portuguese for pt (LANG=pt_BR.UTF-8), else English.</summary>
        public static SystemLanguage systemLanguage { get; set; } =
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "pt" ? SystemLanguage.Portuguese : SystemLanguage.English;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0";

        /// <summary>Set by Quit; the host's loop ends on it.</summary>
        public static bool quitRequested { get; set; }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        /// <summary>
        /// Only sets the flag, and the process runs on until Program's loop reads it, unlike a
        /// Unity player, which closes.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Loads a T named after the path when a file Resources/PATH.* lies beside the running program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            // The object holds no data, and its name is the whole path, where a Unity asset is
            // named after its file.
            return Directory.Exists(folder) && Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any() ? new T { name = path } : null;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    /// <summary>Records the state played.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity's turns false when a clip that does not
        /// loop ends, or at once with no clip.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
    }

    /// <summary>While playing, sprays along its world z angle; Engine finds what it hits each fixed step.</summary>
    public class ParticleSystem : Component
    {
        internal GameObject hit;
        internal Vector3 hitPoint;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Both arguments are ignored, so child systems keep playing, unlike Unity with
        /// withChildren true.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;

        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            if (other == hit)
                collisionEvents.Add(new ParticleCollisionEvent { intersection = hitPoint });
            return collisionEvents.Count;
        }
    }

    /// <summary>A circle around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Radius and position ignore the transform's scale, and there is no offset, unlike Unity's
        /// CircleCollider2D.
        /// </summary>
        public float radius = 0.5f;
        public bool isTrigger;
    }

    /// <summary>
    /// The engine's running part, driven by the host: the scene's objects in the order they were
    /// made, one frame at a time, and scene loading through the builders the host registers.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60, FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static double fixedTime;

        /// <summary>Scene builders by scene name, for SceneManager.LoadScene.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Loads the scene now, as at the end of a frame.</summary>
        public static void Load(string scene)
        {
            pendingScene = scene;
            EndFrame();
        }

        public static void Frame()
        {
            Input.NextFrame();
            foreach (var behaviour in Behaviours().Where(b => !b.started && Live(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            for (fixedTime += FrameTime * Time.timeScale; fixedTime >= FixedStep - 1e-6; fixedTime -= FixedStep)
            {
                Time.deltaTime = FixedStep;
                Run("FixedUpdate");
                Contacts();
                Spray();
            }
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Run("Update");
            EndFrame();
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Run(string message)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.started && Live(behaviour))
                    Call(behaviour, message);
        }

        internal static void Call(MonoBehaviour target, string method, object value = null)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
                methods[key] = info = Find(target.GetType(), method);
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        static MethodInfo Find(Type type, string method) => type == null ? null :
            type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ?? Find(type.BaseType, method);

        static List<Collider2D> Colliders() => objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static float Distance2D(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, a.y), new Vector3(b.x, b.y));

        /// <summary>OnTriggerEnter2D, then OnTriggerStay2D, to both objects of each overlapping pair with a trigger.</summary>
        static void Contacts()
        {
            // Any overlap involving a trigger counts, with no Rigidbody2D needed, though Unity
            // reports triggers only when one of the pair has one.
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)
                        || Distance2D(a.transform.position, b.transform.position) > a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    var message = contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    a.gameObject.SendMessage(message, b);
                    b.gameObject.SendMessage(message, a);
                }
            // Pairs that stop overlapping are dropped without an OnTriggerExit2D, which Unity
            // sends.
            contacts = now;
        }

        /// <summary>Each playing particle system hits the nearest solid collider on its line, not its own or its parents'.</summary>
        static void Spray()
        {
            foreach (var sprayer in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<ParticleSystem>()).ToList())
            {
                sprayer.hit = null;
                if (!sprayer.isPlaying)
                    continue;
                var origin = sprayer.transform.position;
                var angle = sprayer.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                float dx = (float)Math.Cos(angle), dy = (float)Math.Sin(angle), nearest = float.MaxValue;
                Collider2D hit = null;
                foreach (var c in Colliders())
                {
                    if (c.isTrigger || IsSelfOrParent(c.transform, sprayer.transform))
                        continue;
                    var to = c.transform.position - origin;
                    float along = to.x * dx + to.y * dy, off = to.x * to.x + to.y * to.y - along * along;
                    if (along < 0 || off > c.radius * c.radius)
                        continue;
                    var distance = along - (float)Math.Sqrt(c.radius * c.radius - off);
                    if (distance < nearest)
                    {
                        nearest = distance;
                        hit = c;
                    }
                }
                if (hit == null)
                    continue;
                sprayer.hit = hit.gameObject;
                sprayer.hitPoint = new Vector3(origin.x + dx * nearest, origin.y + dy * nearest, hit.transform.position.z);
                hit.gameObject.SendMessage("OnParticleCollision", sprayer.gameObject);
                sprayer.gameObject.SendMessage("OnParticleCollision", hit.gameObject);
            }
        }

        static bool IsSelfOrParent(Transform candidate, Transform of) => of != null && (candidate == of || IsSelfOrParent(candidate, of.parent));

        /// <summary>Destroyed objects and components leave; then a requested scene replaces the current one.</summary>
        static void EndFrame()
        {
            foreach (var obj in destroyed.ToList())
                if (obj is GameObject gameObject)
                {
                    foreach (var part in gameObject.Tree().ToList())
                        objects.Remove(part);
                    gameObject.transform.parent?.children.Remove(gameObject.transform);
                }
                else if (obj is Component component)
                    component.gameObject.components.Remove(component);
            destroyed.Clear();
            if (pendingScene == null)
                return;
            var scene = pendingScene;
            pendingScene = null;
            objects.Clear();
            contacts.Clear();
            fixedTime = 0;
            Scenes[scene]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A name with no registered builder throws KeyNotFoundException at the end of the frame, where
    /// Unity logs an error and keeps the scene.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>At the end of the frame, the current scene's objects go and the registered builder runs.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
