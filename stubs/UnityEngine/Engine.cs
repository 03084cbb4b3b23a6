// Stand-in for the engine's script API: the host's frame loop, scenes, prefabs, resources, time and application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static string resourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static int pendingLoad = -1, frame, assetDepth;
        internal static bool deferAwake;

        public static void RegisterScene(string name, Action build)
        {
            int i = SceneIndex(name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
            templates.Remove(path);
        }

        public static void LoadScene(string name)
        {
            int i = SceneIndex(name);
            if (i < 0) throw new ArgumentException("Unknown scene: " + name);
            Load(i);
        }

        public static void Step(float seconds = 1f / 60f)
        {
            frame++;
            Time.Advance(seconds);
            Input.NextFrame();
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (!b.started && Ready(b)) { b.started = true; Call(b, "Start"); }
            }
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var b = behaviours[i];
                if (b.started && Ready(b)) Call(b, "Update");
            }
            RunCoroutines();
            if (Time.deltaTime > 0f) Physics.Step(Time.deltaTime);
            GUI.RunFrame();
            EndOfFrame();
        }

        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += frame) Step(frame);
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
                if (Ready(b)) Call(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (var g in objects.Concat(assets)) Kill(g);
            objects.Clear(); assets.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
            scenes.Clear(); prefabs.Clear(); templates.Clear();
            pendingLoad = -1; frame = 0; assetDepth = 0; deferAwake = false;
            Time.Reset(); Input.Reset(); GUI.Reset(); Physics.Reset(); Random.Reset(); RenderSettings.Reset();
            Screen.width = 1280; Screen.height = 720; Screen.dpi = 0;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.loadedLevel = 0; Application.loadedLevelName = "";
        }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static int SceneCount => scenes.Count;

        static void Load(int index)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && ReferenceEquals(g.transform.parentT, null) && !g.dontDestroy) DestroyNow(g);
            Cleanup();
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            deferAwake = true;
            try { scenes[index].build(); }
            finally { deferAwake = false; }
            for (int i = 0; i < behaviours.Count; i++) MaybeAwake(behaviours[i]);
        }

        internal static void Register(GameObject g)
        {
            if (assetDepth > 0) { g.isAsset = true; assets.Add(g); }
            else objects.Add(g);
        }

        internal static GameObject Prefab(string path)
        {
            if (templates.TryGetValue(path, out var t) && !t.destroyed) return t;
            if (!prefabs.TryGetValue(path, out var build)) return null;
            assetDepth++;
            try { t = build(); }
            finally { assetDepth--; }
            return templates[path] = t;
        }

        internal static bool Ready(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy;

        internal static void MaybeAwake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || deferAwake || mb.go.isAsset || !mb.go.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        // The most derived method of that name (private ones too) taking at most one argument; cached per type.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static bool Has(MonoBehaviour b, string name) => Method(b.GetType(), name) != null;

        internal static void Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException, b.GetType().Name + "." + name); }
        }

        internal static void Send(GameObject g, string name, object arg)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, arg);
        }

        // As in the engine, a script's exception is logged and the frame goes on.
        internal static void LogException(Exception e, string where) => Console.Error.WriteLine("Exception in " + where + ": " + e);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine, frame = frame };
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext()) c.current = c.routine.Current;
                else c.done = true;
            }
            catch (Exception e) { c.done = true; LogException(e, c.owner.GetType().Name + " coroutine"); }
        }

        static void RunCoroutines()
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = coroutines[i];
                if (c.done || c.frame == frame) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                // Only a WWW that isn't done holds a coroutine back in this stub; any other
                // yielded value, WaitForSeconds included, resumes it on the next frame, unlike
                // Unity, which honours each yield instruction.
                if (c.current is WWW w && !w.isDone) continue;
                c.frame = frame;
                Advance(c);
            }
        }

        static void EndOfFrame()
        {
            var due = destroyQueue.Where(d => Time.time >= d.due - 1e-5f).ToList();
            destroyQueue.RemoveAll(d => Time.time >= d.due - 1e-5f);
            foreach (var d in due) DestroyNow(d.obj);
            if (pendingLoad >= 0)
            {
                int i = pendingLoad;
                pendingLoad = -1;
                Load(i);
            }
            Cleanup();
        }

        static void Cleanup()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (!ReferenceEquals(g.transform.parentT, null)) g.transform.parentT.children.Remove(g.transform);
                Kill(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var ch in g.transform.children) Kill(ch.gameObject);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Unlike Unity, where this follows wall-clock time, this stub advances it only by each
        /// unscaled step the host passes to Step.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            realtimeSinceStartup += step;
        }

        internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0f; timeScale = 1f; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "engine-standin-data");

        /// <summary>
        /// Unlike Unity, where this property is read-only, the host may set it here; the default
        /// folder sits under the system temp path and is created on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }
        /// <summary>
        /// Settable here so the host can choose the platform, while Unity's platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(string name)
        {
            int i = Engine.SceneIndex(name);
            if (i < 0) Console.Error.WriteLine("Level '" + name + "' couldn't be loaded: no such scene.");
            else Engine.pendingLoad = i;
        }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.SceneCount) Console.Error.WriteLine("Level " + index + " couldn't be loaded: no such scene.");
            else Engine.pendingLoad = index;
        }

        /// <summary>
        /// Only prints the URL; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Unlike Unity, where screen size and dpi are read-only, the host sets them here.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(TextAsset))
            {
                // A TextAsset is read only from a file named by the path plus .xml, where Unity
                // also accepts other text extensions.
                string file = Path.Combine(Engine.resourcesFolder, path + ".xml");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = last } : null;
            }
            if (systemTypeInstance == typeof(GameObject)) return Engine.Prefab(path);
            // Unlike Unity, which gives null for a missing asset, any path yields a new blank 64
            // by 64 texture or an empty material.
            if (systemTypeInstance == typeof(Texture2D)) return new Texture2D(64, 64) { name = last };
            if (systemTypeInstance == typeof(Material)) return new Material { name = last };
            return null;
        }
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed 1, also restored by Reset, makes every run give the same numbers, unlike
        /// Unity, which seeds its generator differently at startup.
        /// </summary>
        static System.Random rng = new System.Random(1);

        /// <summary>
        /// Max is never returned here, while Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        internal static void Reset() => rng = new System.Random(1);
    }
}
