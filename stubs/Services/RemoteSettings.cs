// Stand-in for Unity's legacy RemoteSettings (static, UnityEngine namespace). Values come from
// the remote config file of Stubs.RemoteConfigFile. Updated is raised "as from the server" on the
// frame after the first handler is added (once per run); the file is read again just before. A getter takes the default when the key is
// absent or its value does not convert.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Stubs;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        private static UpdatedEventHandler updated;
        private static bool firstUpdateSent;
        private static Dictionary<string, object> values;

        static RemoteSettings()
        {
            EngineHost.OnReset += () =>
            {
                updated = null;
                firstUpdateSent = false;
                values = null;
            };
        }

        public static event UpdatedEventHandler Updated
        {
            add
            {
                updated += value;
                if (!firstUpdateSent)
                {
                    firstUpdateSent = true;
                    UnityThreadHelper.Dispatcher.Dispatch(RaiseUpdated);
                }
            }
            remove
            {
                updated -= value;
            }
        }

        private static void RaiseUpdated()
        {
            values = RemoteConfigFile.Read();
            StubLog.Add("remoteconfig", "unity updated " + values.Count + " keys");
            updated?.Invoke();
        }

        /// <summary>
        /// Before the first update the values last received (the file) are served.
        /// </summary>
        private static Dictionary<string, object> Values => values ?? (values = RemoteConfigFile.Read());

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            if (!Values.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }

            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static string[] GetKeys()
        {
            return Values.Keys.ToArray();
        }
    }
}
