// Stand-in for UnityEngine.EventSystems: pointer event data and the drag/scroll handlers (Unity engine is not available here).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    /// <summary>
    /// What a host hands to the handlers, as the engine's event system would; the event system may be null.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IScrollHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
