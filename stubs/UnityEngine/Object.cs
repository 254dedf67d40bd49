// Stand-in for UnityEngine.Object: the base of every engine object (name, Destroy, Instantiate, FindObjectOfType).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextInstanceID = 1;
        readonly int _instanceID = _nextInstanceID++;
        internal bool _destroyed;

        public string name { get; set; }

        public int GetInstanceID() { return _instanceID; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return _instanceID; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) EngineLoop.DestroyAt(obj, Time.time + t); else EngineLoop.DestroyAtEndOfFrame(obj);
        }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.AllActive().SelectMany(g => g._components).FirstOrDefault(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled));
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        // Clones the hierarchy of a GameObject (or of a component's GameObject, returning the copy's component),
        // copying each component's serialized fields; references inside the hierarchy point at the copies.
        static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false); else GameObject.Roots.Add(copy);
            copy.ActivateTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { layer = source.layer, tag = source.tag };
            copy._activeSelf = source._activeSelf;
            if (source.transform is RectTransform rect)
            {
                var copyRect = (RectTransform)copy.AddComponentInactive(typeof(RectTransform));
                copyRect.sizeDelta = rect.sizeDelta;
                copyRect.anchoredPosition = rect.anchoredPosition;
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source._components)
                if (!(c is Transform)) map[c] = copy.AddComponentInactive(c.GetType());
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly) continue;
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    f.SetValue(to, v);
                }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
