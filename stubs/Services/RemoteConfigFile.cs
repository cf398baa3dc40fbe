// Stand-in support (not part of any SDK): the remote config "server" that both remote config
// stand-ins (Unity RemoteSettings, Firebase Remote Config) read: the flat JSON object in
// <Application.persistentDataPath>/remote_config.json. A missing file means no values.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Stubs
{
    internal static class RemoteConfigFile
    {
        /// <summary>
        /// The values by key: long, double, bool or string (a nested object or array as its JSON).
        /// </summary>
        internal static Dictionary<string, object> Read()
        {
            var values = new Dictionary<string, object>();
            string path = Path.Combine(Application.persistentDataPath, "remote_config.json");
            if (!File.Exists(path))
            {
                return values;
            }

            foreach (JProperty property in JObject.Parse(File.ReadAllText(path)).Properties())
            {
                JValue value = property.Value as JValue;
                values[property.Name] = value != null ? value.Value : property.Value.ToString(Formatting.None);
            }

            return values;
        }

        /// <summary>
        /// A value as the text a config server sends: invariant numbers, "true"/"false".
        /// </summary>
        internal static string ToText(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }

            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
