// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): the key/value settings store, kept
// in Application.persistentDataPath/PlayerPrefs.json. Set* changes memory; Save writes the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Nothing in this stub ever throws this exception, while Unity throws it when the preferences
    /// exceed the storage space allowed on the platform.
    /// </summary>
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        /// <summary>
        /// The lock lets any thread read and write values here, whereas Unity allows PlayerPrefs
        /// calls only from the main thread.
        /// </summary>
        static readonly object s_lock = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                var path = FilePath;
                if (File.Exists(path))
                {
                    try
                    {
                        using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                            foreach (var p in doc.RootElement.EnumerateObject())
                            {
                                // stored as {"key": {"t": "int|float|string", "v": value}}
                                var t = p.Value.GetProperty("t").GetString();
                                var v = p.Value.GetProperty("v");
                                if (t == "int") s_values[p.Name] = v.GetInt32();
                                else if (t == "float") s_values[p.Name] = v.GetSingle();
                                else s_values[p.Name] = v.GetString();
                            }
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); }
                }
                return s_values;
            }
        }

        public static void SetInt(string key, int value) { lock (s_lock) Values[key] = value; }
        public static void SetFloat(string key, float value) { lock (s_lock) Values[key] = value; }
        public static void SetString(string key, string value) { lock (s_lock) Values[key] = value ?? ""; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_lock) Values.Remove(key); }
        public static void DeleteAll() { lock (s_lock) Values.Clear(); }

        public static void Save()
        {
            lock (s_lock)
            {
                using (var ms = new MemoryStream())
                {
                    using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    {
                        w.WriteStartObject();
                        foreach (var kv in Values)
                        {
                            w.WriteStartObject(kv.Key);
                            switch (kv.Value)
                            {
                                case int i: w.WriteString("t", "int"); w.WriteNumber("v", i); break;
                                case float f: w.WriteString("t", "float"); w.WriteNumber("v", f); break;
                                default: w.WriteString("t", "string"); w.WriteString("v", (string)kv.Value); break;
                            }
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(FilePath, ms.ToArray());
                }
            }
        }

        /// <summary>Forgets what is in memory; the next access reads the file again.</summary>
        internal static void ResetCache() { lock (s_lock) s_values = null; }
    }
}
