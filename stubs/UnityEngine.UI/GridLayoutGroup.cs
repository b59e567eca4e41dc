// Stand-in for UnityEngine.UI's GridLayoutGroup: grid cell size (no layout is computed).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            var s = (GridLayoutGroup)source;
            cellSize = s.cellSize;
        }
    }
}
