/*
 * Shows one hero skin as a toggle in a shared group. Initialize binds the hero, joins the group
 * and subscribes UpdateData to change events on the hero and its purchase data; OnDestroy removes
 * those subscriptions again. UpdateData marks the skin in use, dims locked skins and reloads both
 * icons. OnItemClick reports the click with the hero and shows the dark overlay while the toggle
 * is off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI {
    public class ItemLevelSkin: UIBase, IUIItem {
        [SerializeField] Image skinIcon = null;
        [SerializeField] Image darkIcon = null;
        [SerializeField] Image shoreImage = null;
        [SerializeField] RectTransform lockedBG = null;
        [SerializeField] RectTransform usedSkinCheckIcon = null;
        /// <summary>
        /// Color takes 0..1 components, so the alphas are given out of 255.
        /// </summary>
        [SerializeField] Color lockShoreColor = new Color(0, 0, 0, 225f / 255f);
        /// <summary>
        /// Chosen by UpdateData for skins the payer can use; lockShoreColor is used otherwise.
        /// </summary>
        [SerializeField] Color unlockShoreColor = new Color(0, 0, 0, 108f / 255f);
        [SerializeField] Toggle skinToggle = null;

        /// <summary>
        /// Null until Initialize; UpdateData returns early while it is null.
        /// </summary>
        private DataUnitHero dataHero;

        #region INTERFACES

        public int ID {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void OnItemClick() {
            if(this.dataHero != null)
                Reaction(StaticType.UI, Message.ItemClick, dataHero);
            // The dark copy covers the icon only while the toggle is off, so a selected skin shows
            // undimmed.
            darkIcon.gameObject.SetActive(!skinToggle.isOn);
            UpdateData();
        }

        private void OnDestroy() {
            if(this.dataHero != null) {
                // Mirrors the two subscriptions made in Initialize so a destroyed tile is no
                // longer called back.
                this.dataHero.OnChangedItem -= UpdateData;
                if(this.dataHero.DataPurchase != null)
                    this.dataHero.DataPurchase.OnChangedItem -= UpdateData;
            }
        }

        private void UpdateData() {
            if(this.dataHero == null) { return; }
            // The check mark follows the hero's Current flag.
            this.usedSkinCheckIcon.gameObject.SetActive(this.dataHero.Current);
            if(this.lockedBG != null) { this.lockedBG.gameObject.SetActive(!this.dataHero.Available(Payer)); }
            if(this.shoreImage != null) { this.shoreImage.color = this.dataHero.Available(Payer) ? unlockShoreColor : lockShoreColor; }
            this.skinIcon.sprite = ResourcesLoader.Load<Sprite>(this.dataHero.Reference.Icon);
            this.darkIcon.sprite = ResourcesLoader.Load<Sprite>(this.dataHero.Reference.Icon);

        }
        #endregion
        #region INTERNAL METHODS

        internal void Select() {
            // The toggle is turned on first so OnItemClick hides the dark icon.
            this.skinToggle.isOn = true;
            OnItemClick();
        }
        #endregion

        #region INTERFACES

        public UIItemType ItemType => UIItemType.ItemLevelSkin;

        public void Initialize(params object[] parameters) {
            this.dataHero = parameters.Get<DataUnitHero>(0);
            if(this.dataHero != null && skinIcon) {
                var res = ResourcesLoader.Load<Sprite>(this.dataHero.Reference.Icon);
                // The sprite is replaced only when loading succeeded, keeping the existing sprite
                // otherwise.
                if(res) { skinIcon.sprite = res; }
            }
            this.skinToggle.group = parameters.Get<ToggleGroup>(0);
            this.dataHero.OnChangedItem += UpdateData;
            if(this.dataHero.DataPurchase != null)
                this.dataHero.DataPurchase.OnChangedItem += UpdateData;
            UpdateData();
        }

        public void Move(int index) {

        }

        public void DestroySelf() { Destroy(gameObject); }

        #endregion
    }
}
