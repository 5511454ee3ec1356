// Stand-in for Unity Remote Settings and its remote-config server: the values are the JSON object in the file named
// by REMOTE_SETTINGS_FILE (no file: no keys), fetched on the frame after a handler subscribes to Updated, which is
// then raised for every handler.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Purchasing;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        private static UpdatedEventHandler updated;
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static Fetch pendingFetch;

        public static event UpdatedEventHandler Updated
        {
            add
            {
                updated += value;
                if (pendingFetch == null)
                    pendingFetch = new GameObject("RemoteSettings").AddComponent<Fetch>();
            }
            remove
            {
                updated -= value;
            }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && (value is long || value is double) ? Convert.ToInt32(value) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return values.TryGetValue(key, out value) && (value is long || value is double) ? Convert.ToSingle(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string text ? text : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            object value;
            return values.TryGetValue(key, out value) && value is bool flag ? flag : defaultValue;
        }

        private static void Load()
        {
            string path = Environment.GetEnvironmentVariable("REMOTE_SETTINGS_FILE");
            Dictionary<string, object> loaded = null;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                loaded = MiniJson.JsonDecode(File.ReadAllText(path)) as Dictionary<string, object>;
                if (loaded == null)
                    Debug.LogError("RemoteSettings: " + path + " is not a JSON object");
            }
            values = loaded ?? new Dictionary<string, object>();
            Debug.Log("RemoteSettings: " + values.Count + " keys from " + (string.IsNullOrEmpty(path) ? "no file" : path));
        }

        internal class Fetch : MonoBehaviour
        {
            void Update()
            {
                pendingFetch = null;
                Destroy(gameObject);
                Load();
                updated?.Invoke();
            }
        }
    }
}
