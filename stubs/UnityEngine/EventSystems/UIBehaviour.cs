// Stand-in for UnityEngine.EventSystems' UIBehaviour: base of UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
