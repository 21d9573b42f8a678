// Stand-in for UnityEngine.PlayerPrefs: saved key/values, written through to a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static readonly object s_Lock = new object();
        private static string s_LoadedFrom;
        // Values are stored with a type prefix: "i:" or "s:".
        private static Dictionary<string, string> s_Values = new Dictionary<string, string>();

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string raw = Get(key, "i:");
            return raw == null ? defaultValue : int.Parse(raw, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string raw = Get(key, "s:");
            return raw ?? defaultValue;
        }

        private static void Set(string key, string stored)
        {
            lock (s_Lock)
            {
                Reload();
                s_Values[key] = stored;
                // Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
                // until PlayerPrefs.Save is called or the application quits.
                Write();
            }
        }

        private static string Get(string key, string prefix)
        {
            lock (s_Lock)
            {
                Reload();
                string stored;
                if (s_Values.TryGetValue(key, out stored) && stored.StartsWith(prefix))
                {
                    return stored.Substring(prefix.Length);
                }
                return null;
            }
        }

        // Loads the file again when persistentDataPath has changed.
        private static void Reload()
        {
            string folder = Application.persistentDataPath;
            if (folder == s_LoadedFrom)
            {
                return;
            }
            s_LoadedFrom = folder;
            string file = Path.Combine(folder, FileName);
            s_Values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        private static void Write()
        {
            File.WriteAllText(Path.Combine(s_LoadedFrom, FileName), JsonSerializer.Serialize(s_Values));
        }
    }
}
