// Stand-in for UnityEngine.EventSystems' BaseEventData: data passed with UI events.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
