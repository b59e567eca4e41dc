// Stand-in for UnityEngine.EventSystems' PointerEventData: which button a pointer event came from.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left }

        public InputButton button { get; set; } = InputButton.Left;
    }
}
