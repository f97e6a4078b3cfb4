// Plain stand-in of the Unity engine: SceneManager; a scene's contents come from the builder the host registered by its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        public string name { get { return SceneManager.NameOf(handle); } }
        public int buildIndex { get { return SceneManager.IndexOf(name); } }
        public bool isLoaded { get { return SceneManager.loaded.Contains(handle); } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.Scene().Where(g => g.scene.handle == h && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> buildOrder = new List<string> { "InitScene" };
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static readonly List<int> loaded = new List<int>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int nextHandle = 1;
        static Scene active;
        internal static readonly Scene dontDestroyScene = NewScene("DontDestroyOnLoad", false);

        public static event Action<Scene, Scene> activeSceneChanged;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static string NameOf(int handle) { return names.TryGetValue(handle, out string n) ? n : ""; }
        internal static int IndexOf(string name) { return buildOrder.IndexOf(name); }
        internal static bool IsKnown(string name) { return builders.ContainsKey(name) || name == "InitScene"; }

        static Scene NewScene(string name, bool track = true)
        {
            var s = new Scene { handle = nextHandle++ };
            names[s.handle] = name;
            if (track) loaded.Add(s.handle);
            return s;
        }

        public static Scene GetActiveScene() { return active; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = active;
            active = scene;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneByName(string name)
        {
            foreach (int h in loaded) if (names[h] == name) return new Scene { handle = h };
            return default(Scene);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!IsKnown(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending.Add((sceneName, mode, null));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!IsKnown(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        public static Scene CreateScene(string sceneName) { return NewScene(sceneName); }

        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadAsync(GetSceneByName(sceneName)); }
        static AsyncOperation UnloadAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            UnityHost.Host.Later(() => { Unload(scene); op.Complete(); });
            return op;
        }

        static bool Unload(Scene scene)
        {
            if (!scene.isLoaded || loaded.Count <= 1) return false;
            foreach (GameObject go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
            loaded.Remove(scene.handle);
            sceneUnloaded?.Invoke(scene);
            if (active == scene) SetActiveScene(new Scene { handle = loaded[0] });
            return true;
        }

        internal static void RunPending()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach (var p in now)
            {
                Load(p.name, p.mode);
                p.op?.Complete();
            }
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            Scene old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (int h in loaded.ToList())
                {
                    var s = new Scene { handle = h };
                    foreach (GameObject go in s.GetRootGameObjects()) Engine.DestroyNow(go);
                    loaded.Remove(h);
                    sceneUnloaded?.Invoke(s);
                }
            }
            Scene scene = NewScene(sceneName);
            UnityHost.Host.Write("scene", sceneName);
            if (mode == LoadSceneMode.Single) active = scene;
            Engine.deferAwake++;
            Scene previousActive = active;
            active = scene;
            // A scene holds only what its registered builder creates. A known name with no
            // builder, such as the default InitScene, loads as an empty scene.
            try { if (builders.TryGetValue(sceneName, out Action build)) build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Engine.deferAwake--;
                if (mode == LoadSceneMode.Additive) active = previousActive;
            }
            foreach (GameObject go in scene.GetRootGameObjects()) Engine.deferred.Remove(go);
            var roots = scene.GetRootGameObjects();
            foreach (GameObject go in roots) Engine.Activate(go);
            if (Engine.deferAwake == 0) Engine.RunDeferred();
            if (mode == LoadSceneMode.Single && old != scene) activeSceneChanged?.Invoke(old, scene);
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
