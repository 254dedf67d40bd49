// Stand-in for the Game Data Editor (GDE) runtime: the base of the generated GDE<Schema>Data classes.
using System.Collections.Generic;

namespace GameDataEditor
{
    public abstract class IGDEData
    {
        protected string _key;

        public string Key { get { return _key; } }

        protected IGDEData(string key)
        {
            _key = key;
            Dictionary<string, object> dict;
            GDEDataManager.Get(key, out dict);
            LoadFromDict(key, dict);
        }

        // GDE<Schema>Data -> <Schema>
        public string SchemaName()
        {
            string name = GetType().Name;
            return name.Substring(3, name.Length - 3 - 4);
        }

        public abstract Dictionary<string, object> SaveToDict();
        public abstract void UpdateCustomItems(bool rebuildKeyList);
        public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict);
        public abstract void LoadFromSavedData(string dataKey);
    }
}
