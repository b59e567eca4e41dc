// Stand-in for TextMeshPro's TMP_Text: a text graphic (nothing is rendered).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public virtual string text { get; set; } = "";


        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }

        public void SetText(string sourceText) => text = sourceText;

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            var s = (TMP_Text)source;
            text = s.text;
        }
    }
}
