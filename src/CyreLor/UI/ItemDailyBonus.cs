/*
 * Shows one day of a daily reward as a chest tile. Initialize stores the reward and the day index,
 * then calls UpdateData. UpdateData reads the shared daily counter once and shows either a claimed
 * look (open chest, selected mark, cost hidden) or an unclaimed one. OnItemClick, which Select
 * also reaches, forces the claimed look, hides the blink and plays the coin particles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI {
    public class ItemDailyBonus: UIBase, IUIItem {
        [SerializeField] RectTransform opendChestIconPlace = null;
        [SerializeField] RectTransform closedChestIconPlace = null;
        [SerializeField] RectTransform selectionBonusMark = null;
        [SerializeField] RectTransform blinckPlace = null;
        [SerializeField] ParticleSystem coinsGetEffect = null;
        [SerializeField] RectTransform selectedIconPlace = null;
        [SerializeField] RectTransform costPlace = null;
        [SerializeField] TMPro.TextMeshProUGUI dayCaption = null;
        [SerializeField] TMPro.TextMeshProUGUI bonusAmountText = null;
        [SerializeField] string dailyLongsId = "longs.daily";
        /// <summary>
        /// Set only by Initialize; UpdateData changes nothing while it is null.
        /// </summary>
        ReferenceRewardUniversal dataBonus;
        /// <summary>
        /// Zero-based day index; the caption shows it plus one.
        /// </summary>
        int dayNumber;

        /// <summary>
        /// Loaded on the first UpdateData and kept, so later refreshes skip the lookup.
        /// </summary>
        DataLong dailyCurrent;

        #region INTERFACES

        public int ID {
            // Identity comes from the Unity object, so the setter ignores assigned values.
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void OnItemClick() {
            opendChestIconPlace.gameObject.SetActive(true);
            closedChestIconPlace.gameObject.SetActive(false);
            selectedIconPlace.gameObject.SetActive(true);
            costPlace.gameObject.SetActive(false);
            // Clicking turns off the blink even when this tile is the one UpdateData marked.
            blinckPlace.gameObject.SetActive(false);
            this.coinsGetEffect.Play();
        }

        #endregion
        #region PRIVATE METHODS

        private void UpdateData() {
            if(dailyCurrent == null) {
                dailyCurrent = GetData<DataLong>(ReferenceType.Longs, dailyLongsId);
            }

            if(this.dataBonus != null) {
                // Index 0 reads as the translated day caption followed by "1".
                if(this.dayCaption != null) { this.dayCaption.text = Translate("caption_day") + " " + (this.dayNumber + 1).ToString(); }
                if(this.bonusAmountText != null) { this.bonusAmountText.text = this.dataBonus.GetAmount(Payer).ToString(); }
                
                
                // Days below the counter count as already taken: with a counter of 3, days 0 to 2
                // show the open chest, and day 3 onward stays closed with its cost.
                if(this.dayNumber < dailyCurrent.Value) {
                    this.opendChestIconPlace.gameObject.SetActive(true);
                    this.closedChestIconPlace.gameObject.SetActive(false);
                    this.selectedIconPlace.gameObject.SetActive(true);
                    this.costPlace.gameObject.SetActive(false);
                } else {
                    this.opendChestIconPlace.gameObject.SetActive(false);
                    this.closedChestIconPlace.gameObject.SetActive(true);
                    this.selectedIconPlace.gameObject.SetActive(false);
                    this.costPlace.gameObject.SetActive(true);
                }
                if(this.blinckPlace != null) {
                    // The counter is wrapped into a seven-day week, so a counter of 9 makes day
                    // index 2 blink while the counter itself runs past 6.
                    if(this.dayNumber == dailyCurrent.Value % 7) { this.blinckPlace.gameObject.SetActive(true); } else this.blinckPlace.gameObject.SetActive(false);
                }
            }
        }
        #endregion
        #region INTERNAL METHODS

        internal void Select() {
            OnItemClick();
        }
        #endregion

        #region INTERFACES

        public UIItemType ItemType => UIItemType.ItemDailyBonus;

        public void Initialize(params object[] parameters) {
            this.dataBonus = parameters.Get<ReferenceRewardUniversal>(0);
            // Both values are stored before UpdateData, which needs them.
            this.dayNumber = parameters.Get<int>(0);
            UpdateData();
        }

        public void Move(int index) { }

        public void DestroySelf() { Destroy(gameObject); }

        #endregion
    }
}
