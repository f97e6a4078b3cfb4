// Plain stand-in of Unity's JsonUtility: public and [SerializeField] fields of [Serializable] types, arrays and List<T>, enums as ints, as Unity serializes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(stream, options)) WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using (JsonDocument doc = Parse(json))
            {
                object result = NewInstance(type);
                ReadObject(doc.RootElement, result, 0);
                return result;
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            using (JsonDocument doc = Parse(json)) ReadObject(doc.RootElement, objectToOverwrite, 0);
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                doc.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return doc;
        }

        // Fields Unity serializes: base class first, in declaration order; not static, const, readonly or [NonSerialized].
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                chain.Insert(0, t);
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) chain.Add(type);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).OrderBy(f => f.MetadataToken))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSupported(f.FieldType)) yield return f;
                }
        }

        static bool IsSupported(Type type)
        {
            Type element = ElementType(type);
            if (element != null) return ElementType(element) == null && IsSupportedValue(element);
            return IsSupportedValue(type);
        }

        static bool IsSupportedValue(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return type != typeof(IntPtr) && type != typeof(UIntPtr);
            // Fields holding a UnityEngine.Object are left out of the JSON in this stub, while
            // Unity writes them as an object with an instanceID.
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return false;
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return true;
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type);
        }

        // The element type of a one-dimensional array or a List<T>, or null.
        static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        static object NewInstance(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.FieldType, f.GetValue(obj), depth);
                }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                if (value != null) foreach (object item in (IEnumerable)value) WriteValue(writer, element, item, depth);
                writer.WriteEndArray();
            }
            else if (type == typeof(string)) writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
            else if (type == typeof(float) || type == typeof(double))
            {
                // Unity writes whole numbers as 1.0.
                string text = type == typeof(float) ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : ((double)value).ToString("R", CultureInfo.InvariantCulture);
                if (text.IndexOfAny(new[] { '.', 'E', 'N', 'I', 'n', 'i' }) < 0) text += ".0";
                writer.WriteRawValue(text, true);
            }
            else if (type == typeof(ulong)) writer.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive || type.IsEnum) writer.WriteNumberValue(Convert.ToInt64(value));
            else WriteObject(writer, value ?? NewInstance(type), depth + 1);
        }

        static void ReadObject(JsonElement json, object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!json.TryGetProperty(f.Name, out JsonElement value)) continue;
                if (TryRead(value, f.FieldType, f.GetValue(target), depth, out object result)) f.SetValue(target, result);
            }
        }

        // Converts a JSON value to the field's type; false leaves the field as it was.
        static bool TryRead(JsonElement json, Type type, object current, int depth, out object result)
        {
            result = null;
            Type element = ElementType(type);
            if (element != null)
            {
                if (json.ValueKind != JsonValueKind.Array) return false;
                var items = new List<object>();
                foreach (JsonElement item in json.EnumerateArray())
                    items.Add(TryRead(item, element, null, depth, out object v) ? v : NewInstance(element));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    result = array;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items) list.Add(item);
                    result = list;
                }
                return true;
            }
            switch (json.ValueKind)
            {
                case JsonValueKind.String:
                    if (type != typeof(string)) return false;
                    result = json.GetString();
                    return true;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type != typeof(bool)) return false;
                    result = json.GetBoolean();
                    return true;
                case JsonValueKind.Number:
                    if (!type.IsPrimitive && !type.IsEnum || type == typeof(bool)) return false;
                    if (type == typeof(float)) result = (float)json.GetDouble();
                    else if (type == typeof(double)) result = json.GetDouble();
                    else if (type == typeof(ulong)) result = json.TryGetUInt64(out ulong u) ? u : (ulong)json.GetDouble();
                    else
                    {
                        long n = json.TryGetInt64(out long l) ? l : (long)json.GetDouble();
                        result = type.IsEnum ? Enum.ToObject(type, n) : NarrowInteger(n, type);
                    }
                    return true;
                case JsonValueKind.Object:
                    if (!IsSupportedValue(type) || type.IsPrimitive || type.IsEnum || type == typeof(string)) return false;
                    object target = current ?? NewInstance(type);
                    ReadObject(json, target, depth + 1);
                    result = target;
                    return true;
            }
            return false;
        }

        static object NarrowInteger(long n, Type type)
        {
            unchecked
            {
                if (type == typeof(int)) return (int)n;
                if (type == typeof(uint)) return (uint)n;
                if (type == typeof(short)) return (short)n;
                if (type == typeof(ushort)) return (ushort)n;
                if (type == typeof(byte)) return (byte)n;
                if (type == typeof(sbyte)) return (sbyte)n;
                if (type == typeof(char)) return (char)n;
                return n;
            }
        }
    }
}
