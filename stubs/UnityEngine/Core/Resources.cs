// Plain stand-in of the Unity engine: Resources read from the shipped Resources folder, TextAsset, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Call(so, "Awake");
            Call(so, "OnEnable");
            return so;
        }
        static void Call(ScriptableObject so, string method)
        {
            var m = so.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == 0) m.Invoke(so, null);
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        internal TextAsset(byte[] bytes) { content = System.Text.Encoding.UTF8.GetString(bytes); }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
            string dir = Path.GetDirectoryName(Path.Combine(UnityHost.Host.ResourcesPath, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : FromFile(file, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(UnityHost.Host.ResourcesPath, path);
            var found = new List<T>();
            foreach (var pair in registered)
                if (pair.Key.StartsWith(path.TrimEnd('/')) && pair.Value is T t) found.Add(t);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
                    if (FromFile(f, typeof(T)) is T t) found.Add(t);
            return found.ToArray();
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            // This returns a blank new instance named after the path, not a real built-in asset as
            // Unity does.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }

        /// <summary>
        /// Only sound files, JSON read into ScriptableObjects, and text files become assets here.
        /// Prefabs, textures, sprites and any other type Unity would load come back null unless
        /// registered.
        /// </summary>
        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool sound = ext == ".wav" || ext == ".ogg" || ext == ".mp3";
            Object result = null;
            if (type.IsAssignableFrom(typeof(AudioClip)) && sound) result = AudioClip.FromFile(file);
            else if (sound) return null;
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                result = so;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset))) result = new TextAsset(File.ReadAllBytes(file));
            if (result != null) result.name = Path.GetFileNameWithoutExtension(file);
            return result;
        }
    }
}
