// Stand-in for Unity Standard Assets' image effects: the Antialiasing camera effect, a component to enable or disable.
namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : UnityEngine.MonoBehaviour { }
}
