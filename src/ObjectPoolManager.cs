using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Keeps the pools of reusable objects, built from the pool table (Resources/object_pool): the base pools (group 0)
/// at the initial loading, an area's pools (group = the platform's area id) when a run loads it. Hands objects out
/// and takes them back; after a run it takes back every in-game object still in use.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    public static ObjectPoolManager Instance
    {
        get
        {
            if (ObjectPoolManager._instance == null)
                ObjectPoolManager._instance = FindObjectOfType<ObjectPoolManager>();
            return ObjectPoolManager._instance;
        }
    }

    public int CurrentLoadingProgress { get { return this._currentLoadingProgress; } }
    public int TotalLoadingProgress { get { return this._totalLoadingProgress; } }

    /// <summary>
    /// A row of the pool table: the pool's name, its group, how many objects it starts with, whether its objects
    /// belong to a run, the game components each object carries, and optionally its layer's name, its tag, its
    /// Rigidbody's mass and the behaviour tree its BehaviorTree runs
    /// </summary>
    private class PoolInfo
    {
        public string Name;
        public int Group;
        public int Count;
        public bool InGame;
        public string[] Components;
        public Dictionary<string, string[]> Children;
        public string Layer;
        public string Tag;
        public float Mass;
        public JObject Tree;
    }

    private class Pool
    {
        public PoolInfo Info;
        public Transform Root;
        public List<GameObject> Free = new List<GameObject>();
        public List<GameObject> Used = new List<GameObject>();
    }

    private static ObjectPoolManager _instance;
    private List<PoolInfo> _table;
    private readonly Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();
    private int _currentLoadingProgress;
    private int _totalLoadingProgress;

    public IEnumerator Initialize()
    {
        TextAsset table = Resources.Load<TextAsset>("object_pool");
        this._table = JsonConvert.DeserializeObject<List<PoolInfo>>(table.text);

        List<PoolInfo> base_pools = this._table.Where(p => p.Group == 0).ToList();
        this._currentLoadingProgress = 0;
        this._totalLoadingProgress = base_pools.Count;
        foreach (PoolInfo info in base_pools)
        {
            this.CreatePool(info);
            this._currentLoadingProgress++;
            yield return null;
        }
    }

    public IEnumerator LoadGroup(int group)
    {
        foreach (PoolInfo info in this._table.Where(p => p.Group == group))
        {
            if (this._pools.ContainsKey(info.Name) == false)
                this.CreatePool(info);
            yield return null;
        }
    }

    public IEnumerator RemoveGroup(int group)
    {
        foreach (Pool pool in this._pools.Values.Where(p => p.Info.Group == group).ToList())
        {
            this._pools.Remove(pool.Info.Name);
            Destroy(pool.Root.gameObject);
            yield return null;
        }
    }

    public IEnumerator RedeemGameObjects()
    {
        foreach (Pool pool in this._pools.Values.Where(p => p.Info.InGame).ToList())
        {
            foreach (GameObject go in pool.Used.ToList())
            {
                this.ReturnGameObject(go);
                CoreManager.Instance.ProceedRedeemProcess(1);
            }
            yield return null;
        }
    }

    /// <summary>
    /// The names of the pools that group loads, as the pool table lists them
    /// </summary>
    public IEnumerable<string> GetGroupPoolNames(int group)
    {
        return this._table.Where(p => p.Group == group).Select(p => p.Name);
    }

    /// <summary>
    /// An object of that pool, taken out of it (null for an unknown pool); the caller places it and calls OnUsed
    /// </summary>
    public GameObject GetGameObject(string pool_name)
    {
        Pool pool;
        if (this._pools.TryGetValue(pool_name, out pool) == false)
            return null;

        if (pool.Free.Count == 0)
            pool.Free.Add(this.CreateObject(pool));

        GameObject go = pool.Free[pool.Free.Count - 1];
        pool.Free.RemoveAt(pool.Free.Count - 1);
        pool.Used.Add(go);

        foreach (IObjectPoolEntry entry in go.GetComponents<IObjectPoolEntry>())
            entry.OnRestoreFromObjectPool();
        return go;
    }

    /// <summary>
    /// Puts an object back into its pool; an object already back, or from no pool, is left as it is
    /// </summary>
    public void ReturnGameObject(GameObject go)
    {
        if (go == null)
            return;

        Pool pool = this._pools.Values.FirstOrDefault(p => p.Used.Contains(go));
        if (pool == null)
            return;

        pool.Used.Remove(go);
        foreach (IObjectPoolEntry entry in go.GetComponents<IObjectPoolEntry>())
            entry.OnReturnToObjectPool();
        go.SetActive(false);
        go.transform.SetParent(pool.Root, false);
        pool.Free.Add(go);
    }

    private void CreatePool(PoolInfo info)
    {
        Pool pool = new Pool();
        pool.Info = info;
        pool.Root = new GameObject(info.Name).transform;
        pool.Root.SetParent(this.transform, false);
        for (int i = 0; i < info.Count; i++)
            pool.Free.Add(this.CreateObject(pool));
        this._pools.Add(info.Name, pool);
    }

    private GameObject CreateObject(Pool pool)
    {
        GameObject go = new GameObject(pool.Info.Name);
        if (pool.Info.Layer != null)
            go.layer = LayerMask.NameToLayer(pool.Info.Layer);
        if (pool.Info.Tag != null)
            go.tag = pool.Info.Tag;
        if (pool.Info.Children != null)
            foreach (KeyValuePair<string, string[]> child in pool.Info.Children)
            {
                // A child named "a/b" goes under the child "a" listed before it
                int slash = child.Key.LastIndexOf('/');
                Transform parent = slash < 0 ? go.transform : go.transform.Find(child.Key.Substring(0, slash));
                new GameObject(child.Key.Substring(slash + 1), child.Value.Select(ComponentType).ToArray()).transform.SetParent(parent, false);
            }
        foreach (string type_name in pool.Info.Components)
            go.AddComponent(ComponentType(type_name));
        if (pool.Info.Mass > 0.0f)
            go.GetComponent<Rigidbody>().mass = pool.Info.Mass;
        if (pool.Info.Tree != null)
            go.GetComponent<BehaviorTree>().Root = CreateTask(pool.Info.Tree, new Dictionary<string, object>());
        go.SetActive(false);
        go.transform.SetParent(pool.Root, false);
        return go;
    }

    /// <summary>
    /// A task of a tree row: "Task" names its type, "Children" holds a composite's tasks, and any other key sets the
    /// shared variable of that name: a number is the task's own value, a name is the tree's variable of that name
    /// </summary>
    private static Task CreateTask(JObject node, Dictionary<string, object> variables)
    {
        Task task = (Task)Activator.CreateInstance(ComponentType((string)node["Task"]));
        foreach (JProperty property in node.Properties().Where(p => p.Name != "Task"))
        {
            FieldInfo field = task.GetType().GetField(property.Name);
            if (property.Name == "Children")
            {
                foreach (JObject child in property.Value)
                    ((Composite)task).Children.Add(CreateTask(child, variables));
                continue;
            }

            object variable;
            if (property.Value.Type != JTokenType.String)
            {
                variable = Activator.CreateInstance(field.FieldType);
                FieldInfo value = field.FieldType.GetField("Value");
                value.SetValue(variable, property.Value.ToObject(value.FieldType));
            }
            else if (variables.TryGetValue((string)property.Value, out variable) == false)
            {
                variable = Activator.CreateInstance(field.FieldType);
                variables.Add((string)property.Value, variable);
            }
            field.SetValue(task, variable);
        }
        return task;
    }

    private static Type ComponentType(string type_name)
    {
        return typeof(ObjectPoolManager).Assembly.GetType(type_name) ?? typeof(GameObject).Assembly.GetType(type_name);
    }
}
