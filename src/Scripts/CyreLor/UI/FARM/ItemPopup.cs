/*
 * Shows a popup entry whose caption is a translated key built from a PopupType and whose icon is
 * the plant icon of a DataSlotFarm, both taken from the Initialize parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using CyreLor.FARM;

namespace CyreLor.UI.FARM
{
    public class ItemPopup : UIBase, IUIItemRect
    {
        #region Fields

        [SerializeField] private Image icon;
        [SerializeField] private TMPro.TextMeshProUGUI text;

        private RectTransform rect;

        #endregion


        #region Properties

        public UIItemType ItemType => UIItemType.ItemPopup;
        public int ID { get => 0; set { } }
        public RectTransform Rect { get { if (rect == null) rect = GetComponent<RectTransform>(); return rect; } }

        #endregion


        #region Methods

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            var type = parameters.Get<PopupType>(0);
            var slot = parameters.Get<DataSlotFarm>(0);

            // The key is popup. followed by the enum name in lower case, so each PopupType value
            // maps to its own key.
            text.SetText(("popup." + type.ToString().ToLower()).Translate());
            icon.sprite = ResourcesLoader.Load<Sprite>(slot.DataPlant.Reference.Icon);
        }

        public void Move(int index)
        {
        }

        #endregion
    }
}
