/*
 * Displays one crop-level entry: a value string, plus a translated caption and an icon that are
 * both chosen by one integer from the initialization parameters. That integer serves as the suffix
 * of the translation key and as the index into the plant references' list of level icons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
    public class ItemCropsLevel : UIBase, IUIItemRect
    {
        #region Fieldss

        [SerializeField] private TMPro.TextMeshProUGUI value;
        [SerializeField] private TMPro.TextMeshProUGUI text;
        [SerializeField] private Image icon;
        private RectTransform rect;

        #endregion


        #region Properties

        public UIItemType ItemType => UIItemType.ItemCropsLevel;
        public RectTransform Rect { get { if (rect == null) rect = GetComponent<RectTransform>(); return rect; } }
        public int ID { get => 0; set { } }

        #endregion


        #region Methods

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            value.SetText(parameters.Str());
            text.SetText(("crops_level_" + parameters.Int()).Translate());
            // The same integer that picked the caption indexes plantLevelsIcons, so 2 gives the
            // key crops_level_2 and icon entry 2.
            icon.sprite = ResourcesLoader.Load<Sprite>(ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantLevelsIcons[parameters.Int()]);
        }

        public void Move(int index)
        {
        }

        #endregion
    }
}
