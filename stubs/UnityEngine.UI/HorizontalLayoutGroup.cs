// Stand-in for UnityEngine.UI's HorizontalLayoutGroup (no layout is computed).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : LayoutGroup
    {
    }
}
