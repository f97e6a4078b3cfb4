// The stand-in engine's small host API (not Unity's): scenes by builder, start, frames, input, network mapping, record.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityHost
{
    public static partial class Host
    {
        static readonly ConcurrentQueue<Action> later = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, string> hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly object recordLock = new object();

        public static float FrameTime { get; set; } = 1f / 30f;
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool Started { get; private set; }
        public static bool QuitRequested { get; internal set; }
        // Every line the game logged, played, showed or loaded, as "kind: text".
        public static readonly List<string> Record = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static Action<string> Echo;

        public static void Write(string kind, string text)
        {
            string line = kind + ": " + text;
            lock (recordLock) Record.Add(line);
            Echo?.Invoke(line);
        }
        public static bool Saw(string line) { lock (recordLock) return Record.Contains(line); }
        public static void ClearRecord() { lock (recordLock) Record.Clear(); }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.builders[name] = build;
            if (!SceneManager.buildOrder.Contains(name)) SceneManager.buildOrder.Add(name);
        }

        // A prefab: an asset object outside every scene, with no life cycle until it is instantiated.
        public static GameObject NewPrefab(string name, Action<GameObject> setup = null)
        {
            Engine.creatingPrefab = true;
            try
            {
                var go = new GameObject(name);
                setup?.Invoke(go);
                return go;
            }
            finally { Engine.creatingPrefab = false; }
        }
        public static void AddResource(string path, UnityEngine.Object asset) { Resources.registered[path] = asset; }

        public static void SetSystemLanguage(SystemLanguage language) { Application.systemLanguage = language; }

        // Boots the engine as a player does: BeforeSceneLoad methods, the first scene, AfterSceneLoad methods.
        public static void Start(string firstScene = "InitScene")
        {
            if (Started) return;
            Started = true;
            var methods = InitMethods();
            Run(methods.Where(m => m.type == RuntimeInitializeLoadType.BeforeSceneLoad));
            SceneManager.Load(firstScene, LoadSceneMode.Single);
            Run(methods.Where(m => m.type == RuntimeInitializeLoadType.AfterSceneLoad));
        }

        static List<(MethodInfo method, RuntimeInitializeLoadType type)> InitMethods()
        {
            try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
            var found = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!asm.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                // The methods run sorted by type name, which Unity does not promise.
                foreach (Type t in types.OrderBy(t => t.FullName, StringComparer.Ordinal))
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>(true);
                        if (a != null && m.GetParameters().Length == 0) found.Add((m, a.loadType));
                    }
            }
            return found;
        }

        static void Run(IEnumerable<(MethodInfo method, RuntimeInitializeLoadType type)> methods)
        {
            foreach (var m in methods.ToList())
            {
                try { m.method.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        public static void Later(Action action) { later.Enqueue(action); }
        internal static void RunLater()
        {
            int n = later.Count;
            for (int i = 0; i < n && later.TryDequeue(out Action a); i++)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        public static void Frame() { Engine.Frame(FrameTime); }
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames; i++) Frame();
        }
        // Steps frames until the condition holds or the time runs out; answers whether it held.
        public static bool StepUntil(Func<bool> condition, float maxSeconds = 10f)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        // ---------- input ----------
        public static void MouseMove(Vector2 screen) { Input.pointer = screen; }
        public static void MouseDown(Vector2 screen) { Input.pointer = screen; Input.Press(true); }
        public static void MouseUp() { Input.Press(false); }
        public static void Tap(Vector2 screen)
        {
            MouseDown(screen); Frame();
            MouseUp(); Frame();
        }
        public static void TapWorld(Vector3 world) { Tap(WorldToScreen(world)); }
        public static void Drag(Vector2 from, Vector2 to, float seconds = 0.3f)
        {
            MouseDown(from); Frame();
            int frames = Math.Max(2, (int)(seconds / FrameTime));
            for (int i = 1; i <= frames; i++) { MouseMove(Vector2.Lerp(from, to, (float)i / frames)); Frame(); }
            MouseUp(); Frame();
        }
        public static void DragWorld(Vector3 from, Vector3 to, float seconds = 0.3f) { Drag(WorldToScreen(from), WorldToScreen(to), seconds); }
        public static Vector2 WorldToScreen(Vector3 world)
        {
            Camera cam = Camera.main;
            return cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
        }
        public static void KeyDown(KeyCode key) { Input.hostKeys.Add(key); }
        public static void KeyUp(KeyCode key) { Input.hostKeys.Remove(key); }
        public static void PressKey(KeyCode key) { KeyDown(key); Frame(); KeyUp(key); Frame(); }

        // Application events the device would raise.
        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
        public static void Focus(bool focused) { Engine.Broadcast("OnApplicationFocus", focused); }

        // ---------- network: only hosts mapped to a server on this machine are reachable ----------
        public static void MapHost(string host, string baseUrl) { hosts[host] = baseUrl.TrimEnd('/'); }
        public static string ResolveUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return null;
            if (uri.IsLoopback) return url;
            if (!hosts.TryGetValue(uri.Host, out string target)) return null;
            return target + uri.PathAndQuery;
        }
    }
}
