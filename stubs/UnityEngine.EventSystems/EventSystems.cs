// Stand-in for UnityEngine.EventSystems (the engine is not available here): the UI base behaviour,
// the event system's settings, pointer event data and the handler interfaces the scripts implement.
// Nothing raycasts here; the host calls the handlers itself.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold { get; set; } = 10;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData() : base(null)
        {
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        // Pointer movement since the last event, in screen pixels.
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
