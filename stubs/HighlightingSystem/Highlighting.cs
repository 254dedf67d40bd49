// Stand-in for the Highlighting System plugin: HighlightingRenderer, the camera effect a script turns on and off.
namespace HighlightingSystem
{
    public class HighlightingRenderer : UnityEngine.MonoBehaviour { }
}
