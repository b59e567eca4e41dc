/*
 * Shows floating popups when a farm slot's local interval or profit modifier changes, and fills a
 * level-up banner when the player's rank goes up. Init subscribes the window to Farm.Rank and
 * attaches handlers to each slot's two change events, each handler capturing its slot index.
 * OnDestroy removes the rank subscription. Each popup is created as a child of this window and
 * placed further left than the one before it.
 */
using CyreLor.FARM;
using CyreLor.Sound;
using TMPro;
using UnityEngine;

namespace CyreLor.UI.FARM
{
    public class WindowPopups : Window
    {
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        [SerializeField] private int soundPopup = -1;
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        [SerializeField] private int soundLevelUp = -1;
        [SerializeField] private TextMeshProUGUI textLevelUp;
        [SerializeField] private TextMeshProUGUI valueLevelUp;

        /// <summary>
        /// Number of popups this window has created; each new popup is shifted 650 units further
        /// left.
        /// </summary>
        private int popups = 0;
        private CyreLor.FARM.DataFarm farm;

        /// <summary>
        /// The slot list is read through Farm on every access rather than stored.
        /// </summary>
        private DataSlotsFarm data { get => Farm.Slots; }
        private CyreLor.FARM.DataFarm Farm
        {
            get
            {
                if (farm == null)
                {
                    farm = ExtensionsBase.GetDatas<CyreLor.FARM.DataFarm>(ReferenceType.Farm);
                }
                return farm;
            }
        }

        protected override void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.Init();

            // Subscribing lets Reaction receive RankUp; OnDestroy removes the subscription with
            // RemoveSubscriber.
            Farm.Rank.AddSubscriber(this);

            for (int i = 0; i < data.Items.Count; i++)
            {
                // A per-iteration copy gives each handler its own index, because the for loop
                // variable is shared across iterations.
                int slotIndex = i;
                ((DataSlotFarm)data.Items[i]).OnLocalIntervalModChanged += () => { IntervalChanged(slotIndex); };
                ((DataSlotFarm)data.Items[i]).OnLocalProfitsModChanged += () => { ProfitChanged(slotIndex); };
            }
        }

        private void IntervalChanged(int index)
        {
            NewPopup(index, PopupType.Interval);
        }

        private void ProfitChanged(int index)
        {
            NewPopup(index, PopupType.Profits);
        }

        /// <summary>
        /// Example: the first popup sits at x -350, the second at -1000 and the third at -1650, all
        /// at y 100.
        /// </summary>
        private void NewPopup(int index, PopupType type)
        {
            ((IUIItemRect)ExtensionMethods.Create(UIItemType.ItemPopup, transform, (DataSlotFarm)data.Items[index], type)).Rect.anchoredPosition = new Vector2(-350 - 650 * popups, 100);
            popups++;
            Sounds.Play(soundPopup);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.RankUp)
            {
                string levelUpName;
                // Uses a dedicated name for the new level when localization has one; otherwise it
                // falls back to a generic level string containing the number.
                if (!ExtensionsBase.Instance<ILocalization>(StaticType.Localization).TryLocalize("playerLevel_" + Farm.Rank.Current.Level, out levelUpName))
                {
                    levelUpName = string.Format("stuff_level".Translate(), Farm.Rank.Current.Level);
                }

                textLevelUp.SetText(levelUpName);
                // Only the first reward of the current rank is shown, read as a price amount.
                valueLevelUp.SetText("+" + ((ReferencePrice)Farm.Rank.Current.Rewards.Items[0]).Amount);
                Sounds.Play(soundLevelUp);
            }
        }

        protected override void OnDestroy()
        {
            // Outside play mode nothing is unsubscribed, matching Init, which subscribes only in
            // play mode.
            if (!Application.isPlaying)
            {
                return;
            }

            base.OnDestroy();

            Farm.Rank.RemoveSubscriber(this);
        }
    }
}
