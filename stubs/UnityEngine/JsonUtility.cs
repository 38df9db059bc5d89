// Stand-in for the Unity engine's JsonUtility: the serialized fields (public and [SerializeField]) of plain classes,
// structs, arrays and lists, as the engine writes and reads them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Set by Resources while it reads a data file: resolves an object reference written as a path.
        [ThreadStatic] internal static Func<string, Type, Object> AssetReference;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Activator.CreateInstance(type, true);
            return Overwrite(json, target);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Overwrite(json, objectToOverwrite);

        private static object Overwrite(string json, object target)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                target = ReadInto(doc.RootElement, target);
            }
            return target;
        }

        private static IEnumerable<FieldInfo> Fields(Type type) => Engine.SerializedFields(type);

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static object ReadInto(JsonElement e, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
                f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
            }
            // The engine's own components keep their serialized values in properties here (a collider's isTrigger and
            // size, a body's isKinematic): a prefab's data sets them by name.
            if (target is Component && target.GetType().Assembly == typeof(JsonUtility).Assembly)
                foreach (PropertyInfo p in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    if (p.CanWrite && e.TryGetProperty(p.Name, out JsonElement v))
                        p.SetValue(target, ReadValue(v, p.PropertyType, p.GetValue(target)));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return target;
        }

        private static object ReadValue(JsonElement v, Type type, object existing)
        {
            try
            {
                if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? null : v.GetRawText();
                if (type == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
                if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt64()) : v.ValueKind == JsonValueKind.String && Enum.TryParse(type, v.GetString(), out object parsed) ? parsed : Activator.CreateInstance(type);
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    if (v.ValueKind == JsonValueKind.Number) return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
                    if (v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
                    return Activator.CreateInstance(type);
                }
                // A string here is passed to AssetReference as a path, and any other value keeps
                // the field's existing reference; Unity's JsonUtility does not resolve a string
                // into an object reference.
                if (typeof(Object).IsAssignableFrom(type)) return v.ValueKind == JsonValueKind.String && AssetReference != null ? AssetReference(v.GetString(), type) ?? existing : existing;
                if (type.IsArray || IsList(type))
                {
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = new List<object>();
                    if (v.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement item in v.EnumerateArray()) items.Add(ReadValue(item, element, null));
                    if (type.IsArray)
                    {
                        Array arr = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        return arr;
                    }
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items) list.Add(item);
                    return list;
                }
                if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                if (v.ValueKind != JsonValueKind.Object) return existing ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
                object target = existing ?? Activator.CreateInstance(type, true);
                return ReadInto(v, target);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is InvalidOperationException)
            {
                return existing;
            }
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)value ?? string.Empty); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { w.WriteNumberValue((float)value); return; }
            if (type == typeof(double)) { w.WriteNumberValue((double)value); return; }
            if (type.IsPrimitive || type == typeof(decimal)) { w.WriteNumberValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", value is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (value != null) foreach (object item in (IEnumerable)value) WriteValue(w, item, element, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (value == null || depth > 10)
            {
                if (value == null && !type.IsAbstract && depth <= 10 && type.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(type);
                else { w.WriteStartObject(); w.WriteEndObject(); return; }
            }
            WriteObject(w, value, depth);
        }
    }
}
