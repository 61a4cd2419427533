// Stand-in for the Unity engine (UnityEngine.JsonUtility): JSON of an object's serialized
// fields as Unity writes and reads them: public or [SerializeField] fields (not
// [NonSerialized]), nested [Serializable] classes, arrays and List<T>; enums as numbers;
// a null string is written "", a null nested class as its defaults; properties and
// dictionaries are left out; missing keys leave the field as it is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsArray || obj is IList) return "{}";
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, t, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = New(type);
            FromJsonOverwrite(json, obj, type, ref obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            FromJsonOverwrite(json, objectToOverwrite, objectToOverwrite.GetType(), ref objectToOverwrite);
        }

        static void FromJsonOverwrite(string json, object target, Type type, ref object result)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                result = ReadObject(doc.RootElement, target, type, 0);
            }
        }

        // ---------------------------------------------------------------- fields

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out var cached)) return cached;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!ObjectCloner.IsSerializable(f.FieldType) || typeof(ICloneWithRemap).IsAssignableFrom(f.FieldType) && !f.FieldType.IsSerializable) continue;
                        list.Add(f);
                    }
                var arr = list.ToArray();
                s_fields[type] = arr;
                return arr;
            }
        }

        static object New(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---------------------------------------------------------------- write

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
                foreach (var f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (type == typeof(float)) { WriteFloat(w, (float)v); return; }
            if (type == typeof(double)) { WriteNumber(w, ((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (type == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (type.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (type == typeof(decimal)) { w.WriteNumberValue((decimal)v); return; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null && !(et.IsArray || et.IsGenericType && et.GetGenericTypeDefinition() == typeof(List<>)))
                    foreach (var e in (IEnumerable)v) WriteValue(w, e, et, depth);
                w.WriteEndArray();
                return;
            }
            if (v == null)
            {
                if (depth >= 10) { w.WriteStartObject(); w.WriteEndObject(); return; }
                v = New(type);
            }
            WriteObject(w, v, type, depth + 1);
        }

        static void WriteFloat(Utf8JsonWriter w, float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) { w.WriteRawValue("0"); return; }
            WriteNumber(w, f.ToString("R", CultureInfo.InvariantCulture));
        }

        static void WriteNumber(Utf8JsonWriter w, string s)
        {
            if (s == "NaN" || s.Contains("Infinity")) s = "0";
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
            w.WriteRawValue(s);
        }

        // ---------------------------------------------------------------- read

        static object ReadObject(JsonElement e, object target, Type type, int depth)
        {
            if (target == null) target = New(type);
            foreach (var f in Fields(type))
            {
                if (!e.TryGetProperty(f.Name, out var pe)) continue;
                try { f.SetValue(target, ReadValue(pe, f.FieldType, f.GetValue(target), depth)); }
                catch (Exception) { /* a value of another type leaves the field as it is */ }
            }
            return target;
        }

        static object ReadValue(JsonElement e, Type type, object current, int depth)
        {
            if (type == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String) return e.GetString();
                if (e.ValueKind == JsonValueKind.Null) return "";
                return e.GetRawText();
            }
            if (type == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True) return true;
                if (e.ValueKind == JsonValueKind.False) return false;
                if (e.ValueKind == JsonValueKind.Number) return e.GetDouble() != 0;
                return current;
            }
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, (long)e.GetDouble());
                if (e.ValueKind == JsonValueKind.String && Enum.TryParse(type, e.GetString(), out var ev)) return ev;
                return current;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double d;
                if (e.ValueKind == JsonValueKind.Number) d = e.GetDouble();
                else if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var ds)) d = ds;
                else if (e.ValueKind == JsonValueKind.True) d = 1;
                else if (e.ValueKind == JsonValueKind.False) d = 0;
                else return current;
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(decimal)) return (decimal)d;
                if (type == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var l)) return l;
                if (type == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out var ul)) return ul;
                if (type == typeof(char)) return (char)(long)d;
                return Convert.ChangeType((long)Math.Truncate(d), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type)) return current;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray()) items.Add(ReadValue(item, et, null, depth + 1) ?? (et.IsValueType ? Activator.CreateInstance(et) : null));
                else if (e.ValueKind != JsonValueKind.Null) return current;
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (e.ValueKind == JsonValueKind.Object && depth <= 10)
                return ReadObject(e, current ?? New(type), type, depth + 1);
            if (e.ValueKind == JsonValueKind.Null) return current ?? New(type);
            return current;
        }
    }
}
