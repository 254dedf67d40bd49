// Stand-in for the Game Data Editor (GDE) runtime: the dictionary helpers the generated classes call.
using System;
using System.Collections.Generic;

namespace GameDataEditor
{
    public static class GDEExtensionMethods
    {
        public static void Merge(this Dictionary<string, object> dict, bool overwrite, Dictionary<string, object> other)
        {
            foreach (KeyValuePair<string, object> pair in other)
            {
                if (overwrite || !dict.ContainsKey(pair.Key))
                    dict[pair.Key] = pair.Value;
            }
        }

        public static Dictionary<string, object> ToGDEDict(this bool value, string key) { return new Dictionary<string, object> { { key, value } }; }
        public static Dictionary<string, object> ToGDEDict(this int value, string key) { return new Dictionary<string, object> { { key, value } }; }
        public static Dictionary<string, object> ToGDEDict(this float value, string key) { return new Dictionary<string, object> { { key, value } }; }
        public static Dictionary<string, object> ToGDEDict(this string value, string key) { return new Dictionary<string, object> { { key, value } }; }

        public static bool TryGetBool(this Dictionary<string, object> dict, string key, out bool value)
        {
            object raw;
            value = false;
            if (dict == null || !dict.TryGetValue(key, out raw) || raw == null)
                return false;
            value = Convert.ToBoolean(raw);
            return true;
        }

        public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value)
        {
            object raw;
            value = 0;
            if (dict == null || !dict.TryGetValue(key, out raw) || raw == null)
                return false;
            value = Convert.ToInt32(raw);
            return true;
        }

        public static bool TryGetFloat(this Dictionary<string, object> dict, string key, out float value)
        {
            object raw;
            value = 0f;
            if (dict == null || !dict.TryGetValue(key, out raw) || raw == null)
                return false;
            value = Convert.ToSingle(raw);
            return true;
        }

        public static bool TryGetString(this Dictionary<string, object> dict, string key, out string value)
        {
            object raw;
            value = null;
            if (dict == null || !dict.TryGetValue(key, out raw) || raw == null)
                return false;
            value = Convert.ToString(raw);
            return true;
        }
    }
}
