// Plain stand-in of Unity's EventSystems: the event system objects and the pointer click handler that Host.Click raises.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive { get; set; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
