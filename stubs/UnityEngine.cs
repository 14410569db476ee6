// Stand-in for the Unity engine (UnityEngine core): a plain replacement written from what src/ calls,
// so that the scripts build and run outside Unity. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }
        internal bool destroyed;
        internal int id = ++count;
        static int count;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject copy = Engine.Clone(source, position, rotation);
            if (original is Component) return (T)(Object)copy.GetComponent(original.GetType());
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null) Engine.destroyQueue.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            inScene = true;
            Engine.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is ParticleSystem ps) ps.startTime = Time.time;
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }
        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public static GameObject Find(string name)
        {
            // The name must match whole; Unity reads a name containing slashes as a path.
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set { if (on && !value) Disabled(); on = value; }
        }
        internal virtual void Disabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeTime;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        internal float localAngle;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position, s = lossyScale;
                float a = angle;
                if (parentTransform != null) parentTransform.children.Remove(this);
                else Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else if (gameObject.inScene) Engine.roots.Add(gameObject);
                Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                angle = a;
                position = p;
            }
        }
        internal void SetParentLocal(Transform p)
        {
            Engine.roots.Remove(gameObject);
            parentTransform = p;
            p.children.Add(this);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        internal float angle
        {
            get { return localAngle + (parentTransform == null ? 0 : parentTransform.angle); }
            set { localAngle = value - (parentTransform == null ? 0 : parentTransform.angle); }
        }
        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                Vector3 s = parentTransform.lossyScale;
                Vector2 r = Vector2.Rotate(new Vector2(localPosition.x * s.x, localPosition.y * s.y), parentTransform.angle);
                Vector3 p = parentTransform.position;
                return new Vector3(p.x + r.x, p.y + r.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, p = parentTransform.position;
                Vector2 r = Vector2.Rotate(new Vector2(value.x - p.x, value.y - p.y), -parentTransform.angle);
                localPosition = new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(value.z - p.z, s.z));
            }
        }
        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, angle); }
            set { angle = value.eulerAngles.z; }
        }
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { angle = value.z; }
        }
        public Vector3 up { get { Vector2 u = Vector2.Rotate(new Vector2(0, 1), angle); return new Vector3(u.x, u.y, 0); } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        internal static Vector2 Rotate(Vector2 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector2((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c));
        }
        public override string ToString() { return "(" + Mathf.Format(x) + ", " + Mathf.Format(y) + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return "(" + Mathf.Format(x) + ", " + Mathf.Format(y) + ", " + Mathf.Format(z) + ")"; }
    }

    /// <summary>Rotations here are about z only, as in 2D.</summary>
    public struct Quaternion
    {
        public float z, w;
        public static Quaternion identity { get { return Euler(0, 0, 0); } }
        public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
        public static Quaternion Euler(float ex, float ey, float ez)
        {
            double h = ez * Math.PI / 360;
            return new Quaternion { z = (float)Math.Sin(h), w = (float)Math.Cos(h) };
        }
        public Vector3 eulerAngles
        {
            get
            {
                double d = Math.Atan2(z, w) * 360 / Math.PI;
                d = ((d % 360) + 360) % 360;
                return new Vector3(0, 0, Math.Abs(d - 360) < 1e-4 ? 0 : (float)d);
            }
        }
    }

    public struct Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Abs(float f) { return Math.Abs(f); }
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            if (delta > 180) delta -= 360;
            return a + delta * Math.Clamp(t, 0, 1);
        }
        internal static string Format(float f) { return Math.Round(f, 3).ToString(CultureInfo.InvariantCulture); }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float unscaledDeltaTime = 0.02f;
        public static float time;
        /// <summary>
        /// This is always the frame step here; inside FixedUpdate, Unity's deltaTime returns
        /// fixedDeltaTime.
        /// </summary>
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
    }

    public enum KeyCode { None, LeftShift, LeftControl }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool[] buttons = new bool[3];
        internal static bool[] lastButtons = new bool[3];
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetMouseButton(int b) { return buttons[b]; }
        public static bool GetMouseButtonDown(int b) { return buttons[b] && !lastButtons[b]; }
        public static bool GetMouseButtonUp(int b) { return !buttons[b] && lastButtons[b]; }
        public static bool GetKey(KeyCode k) { return keys.Contains(k); }
        /// <summary>
        /// An axis name that has not been set gives 0 here, unlike Unity, which throws.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        /// <summary>
        /// Gives the same value as GetAxis; in Unity only GetAxisRaw skips input smoothing.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// These are static fixed values here; in Unity they are per-camera properties taken from
        /// its viewport.
        /// </summary>
        public static int pixelWidth = 1920, pixelHeight = 1080;
        public float orthographicSize = 5;

        public static Camera main
        {
            // Unlike Unity, this can return a disabled camera, because only the object's active
            // state is checked.
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (pixelHeight / 2f);
            Vector3 c = transform.position;
            // Treats the camera as orthographic with no rotation; Unity also handles perspective
            // and rotated cameras.
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float unit = orthographicSize / (pixelHeight / 2f);
            Vector3 c = transform.position;
            // z is always 0 here; Unity returns the point's distance in front of the camera.
            return new Vector3((w.x - c.x) / unit + pixelWidth / 2f, (w.y - c.y) / unit + pixelHeight / 2f, 0);
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray { origin = ScreenToWorldPoint(p), direction = Vector3.forward }; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static string persistentDataPath;
        internal static bool quitting;
        public static void Quit() { quitting = true; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also writes public properties and dictionaries, which Unity's JsonUtility
        /// leaves out because it writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
    }

    public struct LayerMask
    {
        public int value;
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Physics", "InteractsWithExplosions" };
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public override string ToString() { return value.ToString(); }
        /// <summary>
        /// A name that is not defined makes NameToLayer return -1, and 1 &lt;&lt; -1 sets bit 31
        /// because C# keeps only the low five bits of the shift count; Unity skips names that are
        /// not defined.
        /// </summary>
        public static int GetMask(params string[] layers) { return layers.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public Sprite sprite;
    }

    public class SpriteMask : Component { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) { trigger = name; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public float startSpeed = 5;
        public float gravityModifier;
        public Vector3 shapeScale = new Vector3(1, 1, 1);
        internal float startTime;

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 scale { get { return system.shapeScale; } set { system.shapeScale = value; } }
        }
        public ShapeModule shape { get { return new ShapeModule { system = this }; } }
        /// <summary>
        /// Only the time since the component was attached is compared with duration; Unity's
        /// IsAlive also counts looping and particles still alive.
        /// </summary>
        public bool IsAlive() { return Time.time - startTime < duration; }
    }
}
