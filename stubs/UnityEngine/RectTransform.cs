// Stand-in for UnityEngine's RectTransform: UI layout data; anchoredPosition shares storage with localPosition x,y.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y);
            set { localPos.x = value.x; localPos.y = value.y; }
        }

        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Width is just sizeDelta.x here; Unity's rect also accounts for anchors and parent size.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x };

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            var s = (RectTransform)source;
            sizeDelta = s.sizeDelta;
            anchorMin = s.anchorMin;
            anchorMax = s.anchorMax;
            pivot = s.pivot;
        }
    }
}
