// Stand-in for UnityEngine.UI's VerticalLayoutGroup (no layout is computed).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : LayoutGroup
    {
    }
}
