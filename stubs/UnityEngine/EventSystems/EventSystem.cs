// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces (called by Player.Click),
// the event data, and the 2D raycaster's event mask (Player.Click honours it).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class EventSystem : UIBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }

    /// Events reach only the objects whose layer is in eventMask.
    public class Physics2DRaycaster : UIBehaviour
    {
        public LayerMask eventMask { get; set; } = -1;
    }
}
