// Stand-in for UnityEngine.UI's Image: a sprite with a fill amount (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            var s = (Image)source;
            sprite = s.sprite;
            fill = s.fill;
        }
    }
}
