// Stand-in for the Game Data Editor (GDE) runtime: reads the "gde_data" resource and keeps set values in memory.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameDataEditor
{
    public static class GDEDataManager
    {
        static Dictionary<string, Dictionary<string, object>> _items = new Dictionary<string, Dictionary<string, object>>();
        static Dictionary<string, List<string>> _keysBySchema = new Dictionary<string, List<string>>();
        // Values set through the data classes, per item key and field; they win over the file's values.
        static readonly Dictionary<string, Dictionary<string, object>> _setValues = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// The encrypted argument is ignored and the resource is always parsed as plain JSON,
        /// unlike GDE, which can read an encrypted data file.
        /// </summary>
        public static bool Init(string dataFilePath, bool encrypted)
        {
            UnityEngine.TextAsset asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(dataFilePath);
            if (asset == null)
                return false;

            // Built aside and then swapped in, so that a reader never sees a half-loaded table.
            var items = new Dictionary<string, Dictionary<string, object>>();
            var keysBySchema = new Dictionary<string, List<string>>();
            foreach (JProperty item in JObject.Parse(asset.text).Properties())
            {
                Dictionary<string, object> dict = item.Value.ToObject<Dictionary<string, object>>();
                items[item.Name] = dict;

                string schema;
                if (dict.TryGetString("_gdeSchema", out schema))
                    AddKey(keysBySchema, schema, item.Name);
            }
            _items = items;
            _keysBySchema = keysBySchema;
            return true;
        }

        public static bool GetAllDataKeysBySchema(string schema, out List<string> keys)
        {
            List<string> found;
            keys = _keysBySchema.TryGetValue(schema, out found) ? new List<string>(found) : new List<string>();
            return found != null;
        }

        public static bool Get(string key, out Dictionary<string, object> data)
        {
            return _items.TryGetValue(key, out data);
        }

        public static void RegisterItem(string schema, string key)
        {
            AddKey(_keysBySchema, schema, key);
        }

        public static bool GetBool(string key, string field, bool defVal) { return GetSet(key, field, defVal); }
        public static int GetInt(string key, string field, int defVal) { return GetSet(key, field, defVal); }
        public static float GetFloat(string key, string field, float defVal) { return GetSet(key, field, defVal); }
        public static string GetString(string key, string field, string defVal) { return GetSet(key, field, defVal); }

        public static void SetBool(string key, string field, bool value) { Set(key, field, value); }
        public static void SetInt(string key, string field, int value) { Set(key, field, value); }
        public static void SetFloat(string key, string field, float value) { Set(key, field, value); }
        public static void SetString(string key, string field, string value) { Set(key, field, value); }

        public static void ResetToDefault(string key, string field)
        {
            Dictionary<string, object> fields;
            if (_setValues.TryGetValue(key, out fields))
                fields.Remove(field);
        }

        static void AddKey(Dictionary<string, List<string>> keysBySchema, string schema, string key)
        {
            List<string> keys;
            if (!keysBySchema.TryGetValue(schema, out keys))
                keysBySchema.Add(schema, keys = new List<string>());
            if (!keys.Contains(key))
                keys.Add(key);
        }

        static T GetSet<T>(string key, string field, T defVal)
        {
            Dictionary<string, object> fields;
            object value;
            if (_setValues.TryGetValue(key, out fields) && fields.TryGetValue(field, out value))
                return (T)value;
            return defVal;
        }

        /// <summary>
        /// Set values live only in this process's memory and are lost when the run ends, unlike
        /// GDE, which saves them to PlayerPrefs.
        /// </summary>
        static void Set(string key, string field, object value)
        {
            Dictionary<string, object> fields;
            if (!_setValues.TryGetValue(key, out fields))
                _setValues.Add(key, fields = new Dictionary<string, object>());
            fields[field] = value;
        }
    }
}
