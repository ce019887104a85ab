// Stand-in for UnityEngine's PlayerPrefs (Unity is not on this machine): in memory, read from and saved to a JSON file
// (env PLAYERPREFS_FILE, else playerprefs.json in the working folder); each value is kept with its type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string Path {
            get {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(p) ? "playerprefs.json" : p;
            }
        }

        static Dictionary<string, object> Prefs {
            get {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(Path))
                    foreach (var kv in JsonNode.Parse(File.ReadAllText(Path)).AsObject()) {
                        JsonNode v = kv.Value["value"];
                        string type = (string)kv.Value["type"];
                        prefs[kv.Key] = type == "int" ? v.GetValue<int>() : type == "float" ? v.GetValue<float>() : v.GetValue<string>();
                    }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        /// <summary>
        /// Nothing reaches the file except through Save, so values set without a later Save are
        /// lost, while Unity also writes prefs out when the application quits.
        /// </summary>
        public static void Save() {
            var o = new JsonObject();
            foreach (var kv in Prefs)
                o[kv.Key] = new JsonObject {
                    ["type"] = kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
                    ["value"] = kv.Value is int i ? JsonValue.Create(i) : kv.Value is float f ? JsonValue.Create(f) : JsonValue.Create((string)kv.Value)
                };
            File.WriteAllText(Path, o.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Drop() => prefs = null;
    }
}
