// Plain stand-in of the Unity engine: Time, Input, Screen, Application, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This follows unscaledTime, which moves only when the host steps a frame. Unity's value
        /// reads the real clock and changes even within one frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // deltaTime here has no upper cap, while Unity limits it to Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool hostButton;
        static bool button, down, up, wentDown, wentUp;
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static GameObject mouseTarget;

        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false, while Unity reports
        /// all three.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && button; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.LandscapeLeft;

        internal static void Press(bool pressed)
        {
            if (pressed && !hostButton) wentDown = true;
            if (!pressed && hostButton) wentUp = true;
            hostButton = pressed;
        }

        internal static void BeginFrame()
        {
            down = wentDown; up = wentUp;
            button = hostButton || (wentDown && wentUp);
            wentDown = wentUp = false;
            keysDown.Clear();
            foreach (KeyCode k in hostKeys) if (!keys.Contains(k)) keysDown.Add(k);
            keys.Clear(); keys.UnionWith(hostKeys);
        }

        // OnMouseDown / OnMouseDrag / OnMouseUp go to the collider under the pointer, as in Unity.
        internal static void DispatchMouse()
        {
            // Only the down, drag, up and up-as-button messages are sent here. Unity also sends
            // OnMouseEnter, OnMouseOver and OnMouseExit.
            if (down)
            {
                mouseTarget = Physics.PickObject(pointer);
                Send(mouseTarget, "OnMouseDown");
            }
            else if (button && mouseTarget != null) Send(mouseTarget, "OnMouseDrag");
            if (up && mouseTarget != null)
            {
                GameObject target = mouseTarget;
                mouseTarget = null;
                Send(target, "OnMouseUp");
                if (Physics.PickObject(pointer) == target) Send(target, "OnMouseUpAsButton");
            }
        }
        static void Send(GameObject go, string message)
        {
            if (go == null) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) Engine.Send(mb, message);
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// This is a fixed 320 here, while Unity reports the device's dpi.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Data paths sit under the temp folder, in a directory named by the process id, and are
        /// created on each read. Files written by one run are therefore not found by the next,
        /// unlike Unity's persistent path.
        /// </summary>
        static readonly string dataRoot = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.cooking"; } }
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        public static string streamingAssetsPath { get { return Dir("streaming"); } }
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        static string Dir(string name)
        {
            string d = Path.Combine(dataRoot, name);
            Directory.CreateDirectory(d);
            return d;
        }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.IsKnown(levelName); }
        /// <summary>
        /// This only records the URL through the host and opens no browser, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { UnityHost.Host.Write("show", "url " + url); }
        /// <summary>
        /// The process keeps running here: quit only records the request, broadcasts
        /// OnApplicationQuit and sets a flag for the host, while Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            UnityHost.Host.Write("scene", "quit");
            Engine.Broadcast("OnApplicationQuit", null);
            UnityHost.Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { UnityHost.Host.Write("log", Convert.ToString(message)); }
        public static void LogWarning(object message) { UnityHost.Host.Write("warning", Convert.ToString(message)); }
        public static void LogError(object message) { UnityHost.Host.Write("error", Convert.ToString(message)); }
        /// <summary>
        /// Only the exception's type name and message are recorded, with no stack trace, and the
        /// exception is added to the host's list. Unity writes the full exception to its log.
        /// </summary>
        public static void LogException(Exception exception)
        {
            UnityHost.Host.Write("exception", exception.GetType().Name + ": " + exception.Message);
            UnityHost.Host.Exceptions.Add(exception);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and start empty in each run. They are never read back from
        /// the file that Save writes, while Unity reloads saved prefs on the next start.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void Save()
        {
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "playerprefs.txt"), values.Select(p => p.Key + "=" + p.Value));
            UnityHost.Host.Write("prefs", "saved");
        }
    }
}
