// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, their event data, and the UI components' base.
namespace UnityEngine.EventSystems
{
    // The host plays the event system: a tap calls these on the tapped object's scripts.
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData { }

    public class UIBehaviour : MonoBehaviour { }
}
