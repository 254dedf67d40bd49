// Stand-in for UnityEngine's GameObject and Component: name, active state, layer, tag, components, lookup by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every live root object, in creation order (what a scene holds).
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any value is kept, unlike Unity, which rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project's tags.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool registered)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            _components.Add(transform);
            if (registered) Roots.Add(this); else _activeSelf = false;
        }

        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null ? !_destroyed : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy) ActivateTree();
            else if (wasActive && !activeInHierarchy) DeactivateTree();
        }

        // Awake on components that weren't awake yet and OnEnable on the enabled ones, through the active hierarchy.
        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (var c in _components.ToList()) c.OnActivated();
            foreach (Transform child in transform) child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (var c in _components.ToList()) c.OnDeactivated();
            foreach (Transform child in transform) if (child.gameObject._activeSelf) child.gameObject.DeactivateTree();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = AddComponentInactive(type);
            if (activeInHierarchy) c.OnActivated();
            return c;
        }

        internal Component AddComponentInactive(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A UI object's transform is a RectTransform: it takes the plain Transform's place.
                if (type.IsInstanceOfType(transform)) return transform;
                var t = (Transform)Activator.CreateInstance(type, true);
                t.Attach(this);
                transform.ReplaceWith(t);
                _components[_components.IndexOf(transform)] = t;
                transform = t;
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            _components.Add(c);
            return c;
        }

        internal void RemoveComponent(Component c) { _components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }
        public T[] GetComponents<T>() { return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform) child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return default(T);
        }

        // "/root/child" looks from the roots only; "a/b" finds any active object named a with a child b.
        public static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            IEnumerable<GameObject> candidates = rooted ? Roots.Where(r => r.activeInHierarchy).ToList() : AllActive();
            foreach (var g in candidates)
            {
                if (g.name != parts[0]) continue;
                if (parts.Length == 1) return g;
                Transform t = g.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static IEnumerable<GameObject> AllActive()
        {
            return Roots.ToList().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToList())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }

        internal void Attach(GameObject owner) { gameObject = owner; name = owner.name; }

        internal virtual void OnActivated() { }
        internal virtual void OnDeactivated() { }
        internal virtual void OnDestroying() { }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }
}
