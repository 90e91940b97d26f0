// Stand-in for UnityEngine.EventSystems.PointerEventData: what a pointer event hands to its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
