// Stand-in for the Unity engine's player loop and its services (Time, Input, Screen, Debug, SceneManager,
// AsyncOperation): one frame at a time at a fixed 1/60 s, calling the scripts' messages by name.
// It is not the engine; it does what the game's scripts and the example need of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly object NoArgument = new object();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        internal static string pendingScene;

        /// <summary>Unloads what is there and builds the named scene; Awake runs once all of it exists.</summary>
        internal static void LoadScene(string name)
        {
            foreach (GameObject o in objects.ToList()) if (o.transform.parent is null) Destroy(o);
            DestroyPending();
            coroutines.Clear();
            invokes.Clear();
            Physics.overlapping.Clear();
            Time.levelStart = Time.frame;
            loading = true;
            try { scenes[name](); } finally { loading = false; }
            foreach (GameObject o in objects.ToList()) Awake(o);
        }

        /// <summary>Marks an object the example built as a prefab: kept out of the scene, its scripts never run.</summary>
        internal static void MakeTemplate(GameObject o)
        {
            o.template = true;
            objects.Remove(o);
            components.RemoveAll(c => c.go == o);
            foreach (Transform child in o.transform.children) MakeTemplate(child.gameObject);
        }

        internal static void Awake(GameObject o)
        {
            if (loading || o.template || !o.activeInHierarchy) return;
            foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (m.awoken || m.destroyed) continue;
                m.awoken = true;
                Call(m, "Awake", NoArgument);
            }
            foreach (Transform child in o.transform.children.ToList()) Awake(child.gameObject);
        }

        internal static GameObject Copy(GameObject original, Transform parent, bool worldPositionStays, Action<GameObject> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(copy);
            Awake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Engine components keep all their state; scripts keep their public fields, as the engine serializes them.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unlike Unity, which also copies private fields marked SerializeField on
                    // Instantiate, a script's non-public fields are left at their defaults in the
                    // copy.
                    if (f.IsNotSerialized || f.IsInitOnly || !(engineType || f.IsPublic)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Arrays, and lists whose items are not Objects, are shared with the original instead
            // of being copied as Unity's Instantiate does; arrays of Objects are not remapped to
            // the copies either.
            return value;
        }

        internal static void Destroy(Object o)
        {
            if (!(o is null) && !o.destroyed && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                List<Object> batch = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject g) DestroyTree(g, true);
                    else if (o is Component c && !c.destroyed) DestroyComponent(c);
                }
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        static void DestroyTree(GameObject g, bool detach)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToList()) DestroyTree(child.gameObject, false);
            foreach (Component c in g.components.ToList()) DestroyComponent(c);
            g.destroyed = true;
            if (detach) g.transform.parentTransform?.children.Remove(g.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy", NoArgument);
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        static bool Step(Coroutine co)
        {
            try { return co.routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script's method by name, whatever its access; an exception is printed and play goes on.</summary>
        internal static void Call(MonoBehaviour m, string name, object argument)
        {
            MethodInfo method = Find(m.GetType(), name);
            if (method == null) return;
            int count = method.GetParameters().Length;
            if (count == 1 && argument == NoArgument) return;
            try { method.Invoke(m, count == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")");
        }

        static void Pass(string message, Func<MonoBehaviour, bool> ready)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                if (!m.destroyed && m.enabled && m.awoken && m.gameObject.activeInHierarchy && ready(m)) Call(m, message, NoArgument);
            }
        }

        /// <summary>One frame: Start, physics, Update, coroutines, LateUpdate, OnGUI, Invoke, destruction.</summary>
        internal static void Frame()
        {
            Pass("Start", m => !m.started && (m.started = true));
            Physics.Step();
            Pass("Update", m => m.started);
            foreach (Coroutine co in coroutines.ToList())
            {
                bool live = !co.owner.destroyed && co.owner.gameObject.activeInHierarchy;
                if (live && co.routine.Current is AsyncOperation op && !op.isDone) continue;
                if (!live || !Step(co)) coroutines.Remove(co);
            }
            Pass("LateUpdate", m => m.started);
            GUI.drawn.Clear();
            Pass("OnGUI", m => m.started);
            foreach (var due in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.destroyed) Call(due.owner, due.method, NoArgument);
            }
            DestroyPending();
            Input.mouseDown = false;
            Input.keysDown.Clear();
            Time.frame++;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }
    }

    public static class Time
    {
        internal static int frame, levelStart;
        /// <summary>
        /// Fixed at 1/60 s per frame in this stub, where Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime { get { return 1 / 60f; } }
        public static float time { get { return frame / 60f; } }
        public static float timeSinceLevelLoad { get { return (frame - levelStart) / 60f; } }
    }

    /// <summary>
    /// Only F1 to F3 exist, with Unity's values; Unity's KeyCode covers the whole keyboard and
    /// more.
    /// </summary>
    public enum KeyCode { F1 = 282, F2 = 283, F3 = 284 }

    /// <summary>Input as the example sets it from its commands: held axes and buttons, one-frame clicks and keys.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static Vector3 mousePosition { get; internal set; } = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        /// <summary>
        /// An axis never set reads 0 here, where Unity throws ArgumentException for an axis missing
        /// from its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0; }
        /// <summary>
        /// Only button 0 can report a press, unlike Unity, which reports buttons 0 to 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720, where Unity reports the real window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Both draw nothing, while Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is unloaded and built again at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
