// Stand-in for the Unity engine's player loop: the scene, the frame loop, message sending,
// Instantiate's copy and the end-of-frame Destroy and scene load. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> roots = new List<GameObject>();
        public static List<Action> scenes = new List<Action>();
        public static int activeScene = -1;
        public static int frameCount;
        internal static int pendingScene = -1;
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static double fixedClock;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Empties the scene and the engine's clocks and input, as a fresh start of the player.</summary>
        public static void Restart()
        {
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); Physics2D.Clear();
            activeScene = pendingScene = -1; frameCount = 0; fixedClock = 0;
            Time.timeScale = 1; Time.time = 0; Application.quitting = false;
            Input.buttons = new bool[3]; Input.lastButtons = new bool[3]; Input.keys.Clear(); Input.axes.Clear();
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            if (g.destroyed) yield break;
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
                foreach (GameObject d in Tree(child.gameObject)) yield return d;
        }

        /// <summary>Keeps an object and its children outside the scene, as a prefab asset.</summary>
        public static GameObject Prefab(GameObject g)
        {
            roots.Remove(g);
            foreach (GameObject d in Tree(g)) d.inScene = false;
            return g;
        }

        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localAngle = rotation.eulerAngles.z;
            return copy;
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(g.name, g.transform is RectTransform);
            copy.tag = g.tag; copy.layer = g.layer; copy.activeSelf = g.activeSelf;
            if (parent != null) copy.transform.SetParentLocal(parent);
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localAngle = g.transform.localAngle;
            copy.transform.localScale = g.transform.localScale;
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (Component c in g.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in g.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Namespace != null;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            if (to is ParticleSystem ps) ps.startTime = Time.time;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            // A copied component gets a new, empty UnityEvent here, so even listeners set in the
            // inspector are dropped. Unity's Instantiate keeps those persistent listeners and
            // drops only ones added with AddListener.
            if (value is Events.UnityEvent) return new Events.UnityEvent();
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>The components of type T on the active objects of the scene, in scene order.</summary>
        internal static List<T> Live<T>()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();
        }

        static List<MonoBehaviour> Behaviours() { return Live<MonoBehaviour>(); }

        /// <summary>Calls the method named message on the behaviour, private ones too; an exception is printed.</summary>
        public static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) return;
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { PrintException(e.InnerException, b.GetType().Name + "." + message); }
        }

        public static void PrintException(Exception e, string where)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + where + ")");
        }

        public static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) Send(b, message);
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                c.wakeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
                c.frame = frameCount;
            }
            catch (Exception e) { c.done = true; PrintException(e, c.owner.GetType().Name + " coroutine"); }
        }

        /// <summary>One frame: Start, the fixed steps with physics, Update, coroutines, LateUpdate, then Destroy and scene loads.</summary>
        public static void Frame()
        {
            frameCount++;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started && b.enabled).ToList()).Count > 0)
                foreach (MonoBehaviour b in fresh) { b.started = true; Send(b, "Start"); }

            Time.time += Time.deltaTime;
            fixedClock += Time.deltaTime;
            while (fixedClock >= Time.fixedDeltaTime - 1e-6)
            {
                fixedClock -= Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            SendAll("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.frame < frameCount && c.wakeTime <= Time.time && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy) Step(c);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            SendAll("LateUpdate");
            EndOfFrame();
        }

        public static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            Array.Copy(Input.buttons, Input.lastButtons, Input.buttons.Length);
            if (pendingScene >= 0) { int index = pendingScene; pendingScene = -1; Load(index); }
        }

        /// <summary>
        /// Destroying only marks objects and unlinks them. Unlike Unity, no OnDisable or OnDestroy
        /// is sent to the behaviours of a destroyed object, whether from a queued Destroy or when
        /// Load clears the scene.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)o;
            Transform parent = g.transform.parent;
            if (parent != null) parent.children.Remove(g.transform); else roots.Remove(g);
            foreach (GameObject d in Tree(g).ToList())
            {
                foreach (Component dc in d.components) dc.destroyed = true;
                d.destroyed = true;
            }
        }

        public static void Load(int index)
        {
            foreach (GameObject g in roots.ToList()) DestroyNow(g);
            coroutines.Clear();
            Physics2D.Clear();
            activeScene = index;
            scenes[index]();
        }

        /// <summary>Ends the player: OnApplicationQuit goes to every live behaviour.</summary>
        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            EndOfFrame();
        }
    }
}
