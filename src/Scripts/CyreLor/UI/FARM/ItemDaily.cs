/*
 * Shows one daily-reward slot, filled from a ReferenceRewardUniversal and a current order number
 * passed to Initialize. Comparing that order with the reward's own Order decides whether the slot
 * is marked as owned or as tomorrow's reward.
 */
using CyreLor.INC;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
    public class ItemDaily : UIBase, IUIItemRect
    {
        #region Fields

        [SerializeField] private Image icon;
        [SerializeField] private TMPro.TextMeshProUGUI text;
        [SerializeField] private TMPro.TextMeshProUGUI tomorrow;

        [SerializeField] private Image owned1;
        [SerializeField] private Image owned2;

        private ReferenceRewardUniversal reward;

        private RectTransform rect;

        #endregion


        #region Properties

        public int ID { get => 0; set { } }
        public UIItemType ItemType => UIItemType.ItemDailyBonus;
        public RectTransform Rect { get { if (rect == null) rect = GetComponent<RectTransform>(); return rect; } }

        #endregion


        #region Methods

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            reward = parameters.Get<ReferenceRewardUniversal>(0);
            var order = parameters.Int();

            // Both owned marks appear only for rewards whose Order is below the current order; for
            // example, order 3 marks the rewards with Order 1 and 2.
            owned1.gameObject.SetActive(order > reward.Order);
            owned2.gameObject.SetActive(order > reward.Order);
            // The slot matching the current order gets the tomorrow label only while the daily
            // counter's requirement still has Left above zero.
            tomorrow.gameObject.SetActive(order == reward.Order && ExtensionsBase.GetData<DataRewardCounter>(ReferenceType.RewardsCounter, "rewards.counter.daily").Reference.Requirement.Left > 0d);

            if (reward.ResourceId == "pBonus.profits.permanent")
                text.SetText("3X");
            else
                text.SetText(reward.Amount.ToString() + (reward.RewardType == RRUType.Multiplication ? "X" : ""));

            icon.sprite = ResourcesLoader.Load<Sprite>(reward.Icon);
        }

        public void Move(int index)
        {
        }

        #endregion
    }
}
