/*
 * Lists shop offers by tab and reuses the item views cached for each tab. AfterShow picks the tab
 * from its parameter, turns on that toggle and builds it. The resource key set for the tab chooses
 * the list: gold or seeds bonuses, gem rewards plus a loot box, a quick mix of one of each, or
 * money purchases. Bonus and purchase changes rebuild the current tab. UpdateItems reinitializes
 * existing views, creates any that are missing and destroys extras, capped at ShopItemsCount.
 */
using System;
using System.Collections.Generic;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace CyreLor.UI.FARM
{
    /// <summary>
    /// Farm shop window.
    /// </summary>
    public class WindowShopFarm : Window
    {
        /// <summary>
        /// The lists itemsParent, toggles and resources are indexed by tab and must line up entry
        /// for entry.
        /// </summary>
        [SerializeField] private List<RectTransform> itemsParent = new List<RectTransform>();    //Parent RectTransform for shop items
        [SerializeField] private List<Toggle> toggles = new List<Toggle>();     //Togles for changing differnet tabs
        [SerializeField] private List<string> resources = new List<string>();   //List of resources in shop order tabs
        [SerializeField] private Button btnClose = default;                     //Button for close window

        /// <summary>
        /// Starts on tab 4; AfterShow sets it to the asked tab, which decides which list builds and
        /// which parent receives items.
        /// </summary>
        private int currentTab = 4;                                             //Curent tab shown

        /// <summary>
        /// Fetched lazily from a SoundSettingsSimple component on this object through SSS.
        /// </summary>
        private ISoundSettings sss;                                             //Sound source selector
        /// <summary>
        /// Sound source selector.
        /// </summary>
        private ISoundSettings SSS => sss == null ? sss = GetComponent<SoundSettingsSimple>() : sss;

        /// <summary>
        /// One cached view list per toggle, sized in Init.
        /// </summary>
        List<IUIItem>[] items;                                                  //Shop items per tab
        DataBonusesFarm bonuses;                                                //Collection of shop items
        int group;

        override protected void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            base.Init();

            //Initialize item lists
            items = new List<IUIItem>[toggles.Count];
            for (int i = 0; i < toggles.Count; i++)
            {
                items[i] = new List<IUIItem>();
            }

            btnClose.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base));

            //Create shop list
            bonuses = ExtensionsBase.GetDatas<DataBonusesFarm>(ReferenceType.PermatentBonuses);
            // Both events rebuild whichever tab currentTab names at the time.
            bonuses.OnChangedCollection += UpdateUI;
            DataPurchases purchases = ExtensionsBase.GetDatas<DataPurchases>(ReferenceType.Purchases);
            purchases.OnChangedCollection += UpdateUI;
        }

        override protected void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // The parameter counts tabs from the end: 0 gives tab 4 and 4 gives tab 0. A result
            // outside the toggle list throws.
            currentTab = 4 - parameters.Int();
            toggles[currentTab].isOn = true;
            UpdateUI();
        }

        void UpdateUI()
        {
            // A key matching no case builds nothing and leaves the tab's current views as they
            // are.
            switch (resources[currentTab])
            {
                case "resources.gold":
                case "resources.seeds":
                    BuildBonusesList(resources[currentTab]);
                    break;
                case "resources.gems":
                    BuildGemsList();
                    break;
                case "home":
                    BuildQuickList();
                    break;
                case "money":
                    BuildMoneyList();
                    break;
            }
        }

        /// <summary>
        /// With showIt false, the list is only returned, which is how the quick list picks one
        /// purchase.
        /// </summary>
        private List<IShopItemData> BuildMoneyList(bool showIt = true)
        {
            List<IShopItemData> temp = new List<IShopItemData>();
            DataPurchases purchases = ExtensionsBase.GetDatas<DataPurchases>(ReferenceType.Purchases);
            for (int i = 0; i < purchases.Items.Count; i++)
            {
                // One entry per purchase, in collection order, so a priority index refers to this
                // order.
                temp.Add(new ShopItemData((DataPurchase)purchases.Items[i]));
            }
            if (showIt)
            {
                UpdateItems(temp);
            }
            return temp;
        }

        private void BuildQuickList()
        {
            List<IShopItemData> temp = new List<IShopItemData>();
            // LINQ First throws if no shop offer has this resource.
            temp.Add(bonuses.ShopList.First(x => x.ResourceID == "resources.gold"));
            temp.Add(bonuses.ShopList.First(x => x.ResourceID == "resources.seeds"));
            // The farm's priority indices pick a single gems offer and a single purchase; each
            // must lie within its list.
            temp.Add(BuildGemsList(false)[ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm).PurchaseGemsWithPriority]);
            temp.Add(BuildMoneyList(false)[ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm).PurchaseWithPriority]);
            UpdateItems(temp);
        }

        private List<IShopItemData> BuildGemsList(bool showIt = true)
        {
            ReferenceRewardsUniversal rewards = ExtensionsBase.GetRefs<ReferenceRewardsUniversal>(ReferenceType.Rewards);
            ReferenceRewardUniversal reward;
            List<IShopItemData> temp = new List<IShopItemData>();
            for (int i = 0; i < rewards.Items.Count; i++)
            {
                reward = (ReferenceRewardUniversal)rewards.Items[i];
                // Rewards of any other resource type are left out of the list.
                switch (reward.ResourceType)
                {
                    case ReferenceType.PermatentBonuses:
                        DataBonusFarm bonus = ExtensionsBase.GetData<DataBonusFarm>(ReferenceType.PermatentBonuses, reward.ResourceId);
                        // Bonuses are offered at their next grade.
                        temp.Add(new ShopItemData(bonus, bonus.NextGrade));
                        break;
                    case ReferenceType.Actions:
                        DataAction act = ExtensionsBase.GetData<DataAction>(ReferenceType.Actions, reward.ResourceId);
                        temp.Add(new ShopItemData(act));
                        break;
                    case ReferenceType.TimeWarps:
                        DataTimeWarp tw = ExtensionsBase.GetData<DataTimeWarp>(ReferenceType.TimeWarps, reward.ResourceId);
                        temp.Add(new ShopItemData(tw));
                        break;
                }
            }
            //BonusChest
            temp.Add(new ShopItemData(ExtensionsBase.GetData<DataAction>(ReferenceType.Actions, "actions.lootBox.common")));
            if (showIt)
            {
                UpdateItems(temp);
            }
            return temp;
        }

        private void BuildBonusesList(string type)
        {
            List<IShopItemData> res = bonuses.ShopList;
            // Keeps only the offers whose resource matches the tab key, in shop order.
            res = res.Where(x => x.ResourceID == type).ToList();
            UpdateItems(res);
        }

        private void UpdateItems(List<IShopItemData> data)
        {
            // This local list refers to the cached views of the current tab.
            List<IUIItem> group = items[currentTab];

            // Caps the shown count; for example, with ShopItemsCount 6, nine offers show six and
            // four offers show four.
            int u = Math.Min(bonuses.Reference.ShopItemsCount, data.Count);

            IUIItem item = null;
            for (int i = 0; i < u; i++)
            {
                // An existing view is refilled in place instead of being recreated.
                if (i < group.Count)
                {
                    item = group[i];
                    item.Initialize(data[i], Page.Shop);
                }
                else
                {
                    // Missing views are created under the current tab's parent and cached.
                    item = UIItemType.ItemShop.Create(itemsParent[currentTab], data[i], Page.Shop);
                    group.Add(item);
                }
            }

            // Surplus views are destroyed when the list shrinks, and leave the cached group.
            for (int i = u; i < group.Count; i++)
            {
                group[i].DestroySelf();
            }
            // For example, with six cached views and u of 4, views 4 and 5 are destroyed and two
            // entries are removed.
            group.RemoveRange(u, group.Count - u);
        }
    }
}
