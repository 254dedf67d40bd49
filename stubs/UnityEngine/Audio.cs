// Stand-in for UnityEngine's AudioListener: a component that can be enabled; nothing is heard.
namespace UnityEngine
{
    public class AudioListener : Behaviour { }
}
