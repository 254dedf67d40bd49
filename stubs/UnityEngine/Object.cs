// Stand-in for UnityEngine.Object: the base of every engine object (name, Destroy, Instantiate, FindObjectOfType).
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
    }
}
