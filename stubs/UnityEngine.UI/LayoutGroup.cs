// Stand-in for UnityEngine.UI's LayoutGroup: base of automatic layouts (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
