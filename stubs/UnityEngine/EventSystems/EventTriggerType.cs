// Stand-in for UnityEngine.EventSystems' EventTriggerType: the pointer events an EventTrigger reacts to.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown,
        PointerUp,
        PointerClick,
    }
}
