// Stand-in for the Unity engine (not Unity's code): PlayerPrefs kept in a text file, one
// "key<TAB>type<TAB>value" a line, at the path in PLAYERPREFS_PATH (playerprefs.txt if unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> dictValue;

        private static string strPath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt"; }
        }

        private static Dictionary<string, object> Values()
        {
            if (dictValue == null)
            {
                dictValue = new Dictionary<string, object>();
                string[] arrLine = File.Exists(strPath) ? File.ReadAllLines(strPath) : new string[0];
                foreach (string[] arrPart in arrLine.Select(s => s.Split('\t')))
                {
                    dictValue[arrPart[0]] = arrPart[1] switch
                    {
                        "i" => int.Parse(arrPart[2], CultureInfo.InvariantCulture),
                        "f" => float.Parse(arrPart[2], CultureInfo.InvariantCulture),
                        _ => (object)arrPart[2]
                    };
                }
            }
            return dictValue;
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values().TryGetValue(key, out object value) && value is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values()[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values().Clear();
        }

        /// <summary>
        /// Values reach the file only here; Unity also writes them when the application quits,
        /// which this stub never does.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(strPath, Values().Select(kv => kv.Key + "\t" + kv.Value switch
            {
                int n => "i\t" + n.ToString(CultureInfo.InvariantCulture),
                float f => "f\t" + f.ToString(CultureInfo.InvariantCulture),
                _ => "s\t" + kv.Value
            }));
        }
    }
}
