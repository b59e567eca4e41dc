/*
 * Runs the top-right button bar. Init routes each wired button to its page request and binds the
 * rain bonus, and UpdateCloudBonus keeps the rain's active state in step with the bonus data.
 * While rain is active, Update rewrites the remaining time every frame. Shop and daily
 * notifications play a delayed sound only on the first message since that button was last pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace CyreLor.UI {
    public class WindowTopRight: Window {
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] int soundNotification = -1;
        [SerializeField] Button btnCrops = null;
        [SerializeField] Button btnShop = null;
        [SerializeField] Button btnDaily = null;
        [SerializeField] Button btnTasks = null;
        [SerializeField] Button btnCloud = null;
        [SerializeField] TextMeshProUGUI cloudValue = null;
        [SerializeField] TextMeshProUGUI cloudTime = null;
        [SerializeField] Image cloudTimeIcon = null;
        [SerializeField] Button btnOffer = null;
        [SerializeField] Button btnSettings = null;

        private DataTimeBonus bonusRain;
        /// <summary>
        /// Set by UpdateCloudBonus; Update formats the countdown only while it is true.
        /// </summary>
        private bool bonusActiveRain;

        /// <summary>
        /// Set by a shop notification and cleared by a shop button press, so the next notification
        /// after a visit sounds again.
        /// </summary>
        private bool ntfShopActive;
        private bool ntfDailyActive;

        #region OVERRIDE METHODS

        protected override void Init() {
            if(!Application.isPlaying)
                return;

            base.Init();

            btnShop.onClick.AddListener(() => {
                ntfShopActive = false;
                Reaction(StaticType.UI, Message.RequestPage, Page.Shop);
            });

            btnDaily.onClick.AddListener(() => {
                ntfDailyActive = false;
                Reaction(StaticType.UI, Message.RequestPage, Page.DailyBonus);
            });

            btnCrops.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.Crops);
            });

            btnTasks.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.Tasks);
            });

            btnCloud.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.BonusCloud);
            });

            btnSettings.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.Settings);
            });

            bonusRain = GetData<DataTimeBonus>(ReferenceType.TimeBonuses, "timeBonuses.rain");
            bonusRain.OnChangedItem += UpdateCloudBonus;
            // Called once directly so a rain already running shows its state at start.
            UpdateCloudBonus();
        }
        #endregion
        #region PRIVATE METHODS

        private void UpdateCloudBonus() {
            if (bonusRain.Left.current > 0) {
                bonusActiveRain = true;
                // The earning bonus is shown as a multiplier with one added: a bonus of 1 shows
                // "2X".
                cloudValue.SetText((bonusRain.GetBonus(SettingName.Earning) + 1) + "X");
                cloudTimeIcon.gameObject.SetActive(true);
            } else {
                bonusActiveRain = false;
                // Only the time icon is hidden; the value and time texts keep what they last
                // showed.
                cloudTimeIcon.gameObject.SetActive(false);
            }
        }

        private void Update() {
            if(!Application.isPlaying)
                return;

            if (bonusActiveRain)
                cloudTime.SetText(GetTimeString((int)bonusRain.Left.current, 4, true, false, false, false, false, false));
        }

        public override void Reaction(Message message, params object[] parameters) {
            base.Reaction(message, parameters);
            switch (message) {
                case Message.ShopNotification:
                    if (!ntfShopActive)
                        DelayedAction(.5f, () => Sounds.Play(soundNotification));
                    ntfShopActive = true;
                    break;
                case Message.DailyNotification:
                    if (!ntfDailyActive)
                        DelayedAction(.5f, () => Sounds.Play(soundNotification));
                    ntfDailyActive = true;
                    break;
                case Message.GardenModeChanged:
                    // Listed with no action, so this message changes nothing here.
                    break;
            }
        }
        #endregion
    }
}
