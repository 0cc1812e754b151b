// Stand-in for the Unity engine: the frame loop and the scenes, which the host drives. The host
// registers a builder per scene name, loads the first scene and calls Engine.Frame once a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Scene
        {
            public string name;
            public List<GameObject> roots = new List<GameObject>();
        }
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public int frame;
        }

        /// <summary>The length of one frame in unscaled seconds.</summary>
        public const float step = 0.02f;
        public static bool quitRequested;
        /// <summary>Raised once in each physics step, after FixedUpdate; the host sends collision messages here.</summary>
        public static event Action PhysicsStep;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
        static Scene building, adopting;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        internal static bool Building => building != null;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>Destroys every scene and clears input, time and pending work.</summary>
        public static void Reset()
        {
            foreach (Scene s in loaded.ToList()) DestroyScene(s);
            builders.Clear(); pendingLoads.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            PhysicsStep = null;
            quitRequested = false;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Input.Clear();
            EventSystem.current = new EventSystem();
        }

        /// <summary>Every object of the loaded scenes, active or not, depth first in draw order.</summary>
        public static IEnumerable<GameObject> Objects() =>
            loaded.SelectMany(s => s.roots.ToList()).SelectMany(r => r.transform.Tree()).Select(t => t.gameObject).ToList();

        /// <summary>Takes a root out of its scene, as a prefab asset that Instantiate copies.</summary>
        public static void MakeAsset(GameObject go)
        {
            go.scene?.roots.Remove(go);
            go.scene = null;
        }

        internal static void Adopt(GameObject root)
        {
            root.scene = building ?? adopting ?? loaded.FirstOrDefault();
            root.scene?.roots.Add(root);
            if (root.scene != null && !Building && root.activeSelf) AwakeTree(root);
        }
        internal static bool InScene(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject.scene != null;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static void Call(MonoBehaviour b, string method)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(b.GetType(), method)] = m;
            }
            Guard(() => m?.Invoke(b, null));
        }
        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }
        internal static void AwakeTree(GameObject go)
        {
            foreach (Transform t in go.transform.Tree().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Awake(b);
        }

        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;
        static void Each(string method)
        {
            foreach (var b in Objects().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!Live(b)) continue;
                if (!b.started) { b.started = true; Call(b, "Start"); }
                if (method != null && Live(b)) Call(b, method);
            }
        }

        /// <summary>One frame: UI events, Start, FixedUpdate and the physics step, Update,
        /// coroutines and Invoke, LateUpdate, then deferred destroys and scene loads.</summary>
        public static void Frame()
        {
            EventSystem.current.Process();
            Each(null);
            // FixedUpdate runs exactly once a frame whenever timeScale is above zero. Unity runs
            // it as often as the scaled time calls for, so at timeScale 0.5 it would run only
            // about every other 0.02 s frame.
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                PhysicsStep?.Invoke();
            }
            Each("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.frame == Time.frameCount || !coroutines.Contains(co)) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.wait > 0 && (co.wait -= Time.deltaTime) > 0) continue;
                if (!co.Step()) coroutines.Remove(co);
            }
            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.frame == Time.frameCount) continue;
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if ((inv.time -= Time.deltaTime) > 0) continue;
                invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
            Each("LateUpdate");
            Input.EndFrame();
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            foreach (var (name, additive) in pendingLoads.ToList())
            {
                pendingLoads.Remove((name, additive));
                if (!additive) foreach (Scene s in loaded.ToList()) DestroyScene(s);
                Build(name);
            }
            Time.frameCount++;
        }

        static void Build(string name)
        {
            if (!builders.TryGetValue(name, out Action build)) throw new ArgumentException("No scene named " + name);
            var scene = new Scene { name = name };
            loaded.Add(scene);
            building = scene;
            try { build(); }
            finally { building = null; }
            // Roots made during Awake (a world's chunks) join the scene that is loading.
            adopting = scene;
            try { foreach (GameObject root in scene.roots.ToList()) if (root.activeSelf) AwakeTree(root); }
            finally { adopting = null; }
        }

        internal static void LoadScene(string name, bool additive) => pendingLoads.Add((name, additive));
        internal static bool UnloadScene(string name)
        {
            Scene s = loaded.FirstOrDefault(x => x.name == name);
            if (s == null) return false;
            DestroyScene(s);
            return true;
        }
        static void DestroyScene(Scene s)
        {
            foreach (GameObject root in s.roots.ToList()) DestroyNow(root);
            loaded.Remove(s);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.scene?.roots.Remove(go);
            }
            else if (o is Component c)
            {
                // Unity also refuses to destroy a Transform, but it logs an error; this stub
                // returns without a message.
                if (c is Transform) return;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static int frameCount;
        /// <summary>
        /// Every frame lasts exactly 0.02 s, scaled by timeScale, while Unity's deltaTime is the
        /// measured frame time.
        /// </summary>
        public static float deltaTime => Engine.step * timeScale;
        public static float fixedDeltaTime => Engine.step;
    }

    public static class Application
    {
        /// <summary>Settable here, so that the host and the tests choose where saves go.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Only sets a flag for the host to read; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Prints just as Log does, while Unity's console marks these messages as errors.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine(e);
    }
}
