// Stand-in for UnityEngine.Object: the base of every engine object (name, Destroy, FindObjectOfType).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextInstanceID = 1;
        readonly int _instanceID = _nextInstanceID++;
        internal bool _destroyed;

        public string name { get; set; }

        public int GetInstanceID() { return _instanceID; }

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

        public static Object FindObjectOfType(Type type)
        {
            // Only components of active objects are searched, so a GameObject is never found here,
            // while Unity's FindObjectOfType can return one.
            return GameObject.AllActive().SelectMany(g => g._components).FirstOrDefault(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled));
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
