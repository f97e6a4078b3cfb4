// Plain stand-in of the Unity engine: the inspector serializer's defaults for a script's serialized fields.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A List or [Serializable] object made here keeps its own fields as constructed, so a string
    /// inside it stays null, while Unity gives nested fields the same defaults.
    /// </summary>
    internal static class Serializer
    {
        // As a scene object's serialized data does: strings are empty, lists, arrays and [Serializable] classes exist.
        internal static void FillDefaults(object target)
        {
            if (target.GetType().Assembly == typeof(Serializer).Assembly) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.GetValue(target) != null) continue;
                    object value = Default(f.FieldType);
                    if (value != null) f.SetValue(target, value);
                }
        }

        static object Default(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return null;
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>);
            if ((list || type.IsSerializable) && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}
