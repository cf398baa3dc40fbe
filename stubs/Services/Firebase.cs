// Stand-in for the Firebase Unity SDK: Firebase (FirebaseApp, DependencyStatus), Firebase.Analytics
// (each event goes to the "analytics" log channel with its parameters) and Firebase.RemoteConfig
// (the legacy static FirebaseRemoteConfig API; the fetch reads the remote config file of
// Stubs.RemoteConfigFile, and GetValue serves activated values, then defaults; the activated set
// is kept on the device, as the SDK keeps it, in the data folder's firebase_activated.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Stubs;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// Every dependency is present here.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + RemoteConfigFile.ToText(Value);
        }
    }

    /// <summary>
    /// Records each event as "analytics: NAME" or "analytics: NAME key=value, key=value".
    /// </summary>
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StubLog.Add("analytics", parameters.Length == 0 ? name : name + " " + string.Join(", ", parameters.Select(p => p.ToString())));
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Throttled,
        Error
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    /// <summary>
    /// A config value is text; the typed getters parse it (0 or false when it does not parse).
    /// </summary>
    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue => text ?? string.Empty;

        public long LongValue
        {
            get
            {
                double number;
                double.TryParse(StringValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
                return (long)number;
            }
        }

        public bool BooleanValue
        {
            get
            {
                string value = StringValue.ToLowerInvariant();
                return value == "true" || value == "1" || value == "yes" || value == "on";
            }
        }
    }

    /// <summary>
    /// FetchAsync reads the remote config file into a fetched set; ActivateFetched makes it the
    /// active set and stores it, so a later launch starts with it. GetValue looks in the active
    /// set, then in the defaults.
    /// </summary>
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> activeSet;
        private static Dictionary<string, string> fetched;

        private static string ActivePath => Path.Combine(Application.persistentDataPath, "firebase_activated.json");

        /// <summary>
        /// The set activated last, in this launch or an earlier one (empty before the first).
        /// </summary>
        private static Dictionary<string, string> active => activeSet ?? (activeSet = File.Exists(ActivePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(ActivePath))
            : new Dictionary<string, string>());

        static FirebaseRemoteConfig()
        {
            EngineHost.OnReset += () =>
            {
                defaults.Clear();
                activeSet = null;
                fetched = null;
                Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };
            };
        }

        public static ConfigInfo Info { get; private set; } = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static IEnumerable<string> Keys => active.Keys.Union(defaults.Keys).ToList();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var pair in values)
            {
                defaults[pair.Key] = RemoteConfigFile.ToText(pair.Value);
            }
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            if (!active.TryGetValue(key, out text))
            {
                defaults.TryGetValue(key, out text);
            }

            return new ConfigValue(text);
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            fetched = RemoteConfigFile.Read().ToDictionary(pair => pair.Key, pair => RemoteConfigFile.ToText(pair.Value));
            Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Success, FetchTime = DateTime.Now };
            StubLog.Add("remoteconfig", "firebase fetched " + fetched.Count + " keys");
            return Task.CompletedTask;
        }

        /// <summary>
        /// False when there is no fetched set that is not active yet.
        /// </summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
            {
                return false;
            }

            activeSet = fetched;
            fetched = null;
            File.WriteAllText(ActivePath, JsonConvert.SerializeObject(activeSet));
            StubLog.Add("remoteconfig", "firebase activated " + active.Count + " keys");
            return true;
        }
    }
}
