// Plain stand-ins of Unity Analytics (events are recorded as "analytics: name") and RemoteSettings (an empty store: every key falls back to its default).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            UnityHost.Host.Write("analytics", customEventName);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            UnityHost.Host.Write("analytics", customEventName);
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        public static bool HasKey(string key) { return false; }
        public static int GetInt(string key, int defaultValue) { return defaultValue; }
        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }
    }
}
