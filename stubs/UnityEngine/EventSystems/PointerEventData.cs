// Stand-in for UnityEngine.EventSystems' PointerEventData: which button and where a pointer event happened.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button { get; set; } = InputButton.Left;
        public Vector2 position { get; set; }
    }
}
