// Stand-in for Unity's PlayerPrefs and JsonUtility. PlayerPrefs are kept in the JSON file named by the
// environment variable PLAYERPREFS_FILE (playerprefs.json in the working folder when unset), written on
// Save (the host saves them too when its run ends, as Unity does on quitting) and read again at the next
// start (Engine.Reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> data;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Data.GetValueOrDefault(key, defaultValue);
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
    }

    // Over the public fields, as Unity's JsonUtility.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), fields);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, fields);
    }
}
