/*
 * Daily reward page: one bonus item per reward of a configured counter, plus a claim button that
 * is enabled only while the counter's requirement has nothing left. Items are created once in Init
 * and re-initialized with the current counter on show and after each claim. Claiming pays out,
 * updates the requirement and broadcasts DailyClaim. A later DailyNotification message restores
 * the claim label and re-checks the button.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowDaily : WindowFarm
    {
        [SerializeField] private string dataCounterId = "rewards.counter.daily";
        [SerializeField] private Button btnClose;

        [SerializeField] private Button btnClaim;

        [SerializeField] private RectTransform itemsParent;

        [SerializeField] private TextMeshProUGUI title2;
        [SerializeField] private TextMeshProUGUI textButton;

        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int soundGet = -1;

        private DataRewardsCounter daily;
        private DataRewardCounter currentDaily;

        private List<IUIItem> items = new List<IUIItem>();
        
        /// <summary>
        /// Both lookups are cached on first use; CurrentDaily finds the counter by dataCounterId in
        /// the Daily collection.
        /// </summary>
        private DataRewardsCounter Daily => daily != null ? daily : daily = ReferenceType.RewardsCounter.GetDatas<DataRewardsCounter>();
        private DataRewardCounter CurrentDaily => currentDaily != null ? currentDaily : currentDaily = Daily.GetItem<DataRewardCounter>(dataCounterId);

        protected override void Init()
        {
            base.Init();

            if (!Application.isPlaying)
            {
                return;
            }

            // Title is the localized name of the current local month, from keys month_1 to
            // month_12.
            title2.SetText(("month_" + DateTime.Now.Month).Translate());

            btnClose.onClick.AddListener(() =>
            {
                StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            });

            Debug.LogFormat("Left {0}", CurrentDaily.Reference.Requirement.Left);
            // A Left of zero or below means the reward is due.
            btnClaim.interactable = CurrentDaily.Reference.Requirement.Left <= 0;
            btnClaim.onClick.AddListener(Claim);

            IUIItem item = null;

            for (int i = 0; i < CurrentDaily.Reference.Rewards.Items.Count; i++)
            {
                item = UIItemType.ItemDailyBonus.Create(itemsParent, (ReferenceRewardUniversal)CurrentDaily.Reference.Rewards.Items[i],
                    CurrentDaily.Counter);
                items.Add(item);
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.AfterShow(parameters);
            btnClaim.interactable = CurrentDaily.Reference.Requirement.Left <= 0;

            UpdateUI();
        }

        private void Update()
        {
            Debug.LogFormat("U Left {0}", CurrentDaily.Reference.Requirement.Left);
        }

        private void Claim()
        {
            // Disabled first, so the button stays off after a claim until DailyNotification
            // re-checks it.
            btnClaim.interactable = false;

            Sounds.Play(soundGet);

            // The reward is granted to Payer before the requirement is updated for it.
            CurrentDaily.Get().Do(Payer);
            CurrentDaily.Reference.Requirement.Update(Payer);

            StaticType.UI.Reaction(Message.DailyClaim);

            textButton.SetText("daily_button_tomorrow".Translate());

            UpdateUI();
        }

        private void UpdateUI()
        {
            // Item i is matched to reward i, so the reward list must keep its order and hold at
            // least as many entries as items.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Initialize((ReferenceRewardUniversal)CurrentDaily.Reference.Rewards.Items[i],
                    CurrentDaily.Counter);
            }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.DailyNotification:
                    textButton.SetText("daily_button_claim".Translate());
                    btnClaim.interactable = CurrentDaily.Reference.Requirement.Left <= 0;
                    break;
            }
        }
    }
}
