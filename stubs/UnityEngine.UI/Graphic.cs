// Stand-in for UnityEngine.UI's Graphic: a colored UI element.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// Setting color here marks nothing dirty, unlike Unity.
        /// </summary>
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            var s = (Graphic)source;
            color = s.color;
        }
    }
}
