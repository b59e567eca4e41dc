/*
 * Crops page: on each show it lays out one card per plant data in rarity bands and builds a row of
 * collection-progress badges per plant level. It also keeps three loot-box shop cards up to date.
 * AfterShow creates the cards and badges and AfterHide destroys them, so every show starts from
 * empty lists. The shop cards are built once and re-initialized whenever the loot-box collection
 * changes. An opened box arrives as an OpenBox message and shows the won plant on an overlay.
 */
using CyreLor.FARM;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowCrops : WindowFarm
    {
        [SerializeField] private int itemSize = 200;
        [SerializeField] private Vector2 itemSpacing = new Vector2(20f, 30f);
        [SerializeField] private RectTransform itemsParent;
        [SerializeField] private RectTransform cropsLevelsParent;
        [SerializeField] private Button btnClose;
        [SerializeField] private List<Toggle> toggles = new List<Toggle>();
        [SerializeField] private List<TextMeshProUGUI> types = new List<TextMeshProUGUI>();
        [SerializeField] private TextMeshProUGUI title2;

        [SerializeField] private RectTransform boxesPanel;
        [SerializeField] private RectTransform unlockGO;
        [SerializeField] private Button unlockGOButton;
        [SerializeField] private Button btnCheat;
        [SerializeField] private Button btnInfo;
        [SerializeField] private ReferenceGetter gems;
        private int currentTab = 1;
        /// <summary>
        /// Holds the three loot-box cards, created on the first UpdatePurchases and reused after
        /// that.
        /// </summary>
        private List<IUIItemRect> shopItems = new List<IUIItemRect>();
        private ISoundSettings sss;

        private List<IUIItemRect> items = new List<IUIItemRect>();
        private List<IUIItemRect> levelItems = new List<IUIItemRect>();
        /// <summary>
        /// Plant data taken in the last AfterShow; CreateLevels reads it, so it must be set before
        /// that call.
        /// </summary>
        private List<Data> dataItems = new List<Data>();
        private IUIItemRect unlockItem;

        private ISoundSettings SSS => sss != null ? sss : sss = this.GetComponent<SoundSettingsSimple>();
        private DataLootBoxesFarm lootBoxes;

        protected override void Init()
        {
            base.Init();
            if (!Application.isPlaying)
            {
                return;
            }

            btnClose.onClick.AddListener(() =>
            {
                if (UI.CurrentPage == Page.Crops)
                {
                    StaticType.UI.Reaction(Message.RequestPage, Page.Base);
                }
            });

            lootBoxes = ReferenceType.LootBox.GetDatas<DataLootBoxesFarm>();
            // From here on, each change to the loot-box collection refreshes the shop cards
            // through UpdatePurchases.
            lootBoxes.OnChangedCollection += UpdatePurchases;

            unlockGOButton.onClick.AddListener(() =>
            {
                unlockGO.gameObject.SetActive(false);
            });

            btnCheat.onClick.AddListener(Cheat);
            btnInfo.onClick.AddListener(ShowInfo);

            for (int i = 0; i < toggles.Count; i++)
            {
            }
        }

        /// <summary>
        /// Escape closes only this page, and only when there is no tutorial data or the tutorial is
        /// completed.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (UI.CurrentPage == Page.Crops)
                {
                    if (DataTutorial == null || DataTutorial.IsCompleted)
                    {
                        Close(-1f);
                    }
                }
            }
        }

        /// <summary>
        /// Wired to btnCheat; one click adds 1e7 to the gems resource and 1e10 to the farm gold.
        /// </summary>
        private void Cheat()
        {
            gems.GetData<DataResource>().Increment(1e7);
            Farm.Gold.Increment(1e10);
        }

        private void ShowInfo()
        {
            StaticType.UI.Reaction(Message.RequestPage, Page.LootBoxesInfo);
        }

        protected override void AfterShow(params object[] parameters)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.AfterShow(parameters);

            UpdatePurchases();

            dataItems = ReferenceType.Plants.GetDatas<DataPlants>().Items;
            // One slot per rarity, so every plant's Rarity must be 0 to 3 or the index throws.
            List<long> counts = new List<long>() { 0, 0, 0, 0};
            List<long> tSums = new List<long>();

            for (int i = 0; i < dataItems.Count; i++)
            {
                counts[((DataPlant)dataItems[i]).Reference.Rarity] += 1;
            }

            // Each rarity takes ceil(count / 3) columns of three cards, and tSums turns these into
            // running totals. Example: counts {4,2,0,5} give columns {2,1,0,2} and tSums
            // {2,3,3,5}.
            for (int i = 0; i < counts.Count; i++)
            {
                tSums.Add(counts[i] / 3 + (counts[i] % 3 > 0 ? 1 : 0));
                if (i > 0)
                {
                    tSums[i] += tSums[i - 1];
                }
            }

            List<long> tCounter = new List<long>() { 0, 0, 0, 0};
            long key = 0;
            IUIItemRect cropItem = null;

            for (int i = 0; i < dataItems.Count; i++)
            {
                cropItem = UIItemType.ItemPickPlant.Create(itemsParent,
                    (DataPlant)dataItems[i], Page.Crops) as IUIItemRect;

                cropItem.Rect.name = dataItems[i].ReferenceId;
                // Pinning both x anchors to 0 makes anchoredPosition.x an offset from the parent's
                // left edge.
                cropItem.Rect.anchorMin = new Vector2(0f, cropItem.Rect.anchorMin.y);
                cropItem.Rect.anchorMax = new Vector2(0f, cropItem.Rect.anchorMax.y);

                key = ((DataPlant)dataItems[i]).Reference.Rarity;

                // x is a 2·spacing.x gap per earlier band, plus half a card, plus the columns of
                // earlier bands and this card's column (tCounter/3); y is row tCounter%3 counted
                // down from 250. With defaults 200 and (20,30), the second rarity-1 card in the
                // example gets x = 40 + 100 + (2 + 0)·220 = 580 and y = 250 − 230 = 20.
                cropItem.Rect.anchoredPosition = new Vector2(2 * itemSpacing.x * key + itemSize / 2 +
                    ((key > 0 ? tSums[(int)key - 1] : 0) + tCounter[(int)key] / 3) * (itemSize + itemSpacing.x),
                    250 - tCounter[(int)key] % 3 * (itemSize + itemSpacing.y));


                tCounter[(int)key] += 1;

                // The first card of a rarity places that rarity's heading at the card's left edge
                // and tints it with the rarity color.
                if (tCounter[(int)key] == 1)
                {
                    types[(int)key].rectTransform.anchoredPosition =
                        new Vector2(cropItem.Rect.anchoredPosition.x - itemSize / 2,
                        types[(int)key].rectTransform.anchoredPosition.y);

                    types[(int)key].color = Farm.Plants.Reference.plantRaritiesColors[(int)key];
                }

                items.Add(cropItem);
            }

            // Width covers every column plus the band gaps; the example gives 5·220 + 2·20·4 =
            // 1260.
            itemsParent.sizeDelta = new Vector2(tSums[tSums.Count - 1] * (itemSize + itemSpacing.x) + 2 * itemSpacing.x * tSums.Count, itemsParent.sizeDelta.y);
            CreateLevels();
        }

        private void UpdatePurchases()
        {
            // Local list that hides the dataItems field. Slot 0 is the free box while any are
            // owned and the single purchase otherwise, followed by common and golden.
            List<IShopItemData> dataItems = new List<IShopItemData>();
            if (ReferenceType.LootBox.GetDatas<DataLootBoxesFarm>().Owned > 0)
            {
                dataItems.Add(new ShopItemData(ReferenceType.Actions.GetData<DataAction>("actions.lootBox.free")));
            }
            else
            {
                dataItems.Add(new ShopItemData(ReferenceType.Actions.GetData<DataAction>("actions.lootBox.single")));
            }
            dataItems.Add(new ShopItemData(ReferenceType.Actions.GetData<DataAction>("actions.lootBox.common")));
            dataItems.Add(new ShopItemData(ReferenceType.Actions.GetData<DataAction>("actions.lootBox.golden")));

            IUIItemRect itemShop = null;
            // New cards are pinned to the left, center and right of boxesPanel by their anchors
            // and pivots; later calls only re-initialize them.
            for (int i = 0; i < 3; i++)
            {
                if (i < shopItems.Count)
                {
                    itemShop = shopItems[i];
                    itemShop.Initialize(Page.Crops, dataItems[i]);
                }
                else
                {
                    itemShop = UIItemType.ItemShop.Create(boxesPanel, Page.Crops, dataItems[i]) as IUIItemRect;
                    itemShop.Rect.anchorMin = new Vector2(i == 2 ? 1f : i == 0 ? 0f : 0.5f, 0.5f);
                    itemShop.Rect.anchorMax = new Vector2(i == 2 ? 1f : i == 0 ? 0f : 0.5f, 0.5f);
                    itemShop.Rect.pivot = new Vector2(i == 2 ? 1f : i == 0 ? 0f : 0.5f, 0.5f);
                    itemShop.Rect.anchoredPosition = new Vector2(0f, -100f);
                    shopItems.Add(itemShop);
                }
            }
        }

        private void CreateLevels()
        {
            // One counter per plant level; plants with a negative Level are not counted.
            int[] levelsCounter = new int[ReferenceType.Plants.GetRefs<ReferencePlants>().plantLevelsCount];

            for (int i = 0; i < dataItems.Count; i++)
            {
                if (((DataPlant)dataItems[i]).Level >= 0)
                {
                    levelsCounter[((DataPlant)dataItems[i]).Level] += 1;
                }
            }

            // In-place suffix sum that only reads later entries, so levelsCounter[i] becomes the
            // number of plants at level i or above, e.g. {3,2,1} → {6,3,1}. A badge is made for
            // every level but the last, 400 units apart, labelled with that count over the number
            // of reference plants.
            for (int i = 0; i < levelsCounter.Length - 1; i++)
            {
                for (int k = i + 1; k < levelsCounter.Length; k++)
                {
                    levelsCounter[i] += levelsCounter[k];
                }

                IUIItemRect s = UIItemType.ItemCropsLevel.Create(cropsLevelsParent,
                            i, (levelsCounter[i] + "/" +
                            ReferenceType.Plants.GetRefs<ReferencePlants>().Items.Count)) as IUIItemRect;

                levelItems.Add(s);
                s.Rect.anchoredPosition = new Vector2(400 * i, 0);
                s.Rect.GetComponent<Image>().color =
                    ReferenceType.Plants.GetRefs<ReferencePlants>().plantLevelsColors[i];
            }
        }

        private void DestroyLevels()
        {
            for (int i = 0; i < levelItems.Count; i++)
            {
                levelItems[i].DestroySelf();
            }
            levelItems.Clear();
        }

        /// <summary>
        /// Destroying cards and badges here keeps the next AfterShow from stacking duplicates.
        /// </summary>
        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].DestroySelf();
            }
            items.Clear();

            DestroyLevels();
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                // Shows the unlock overlay with the plant just opened, in place of the one before;
                // the overlay button hides it again.
                case Message.OpenBox:
                    {
                        unlockGO.gameObject.SetActive(true);

                        DataPlant plant = parameters.Get<DataPlant>(0);
                        unlockItem?.DestroySelf();
                        unlockItem = UIItemType.ItemPickPlant.Create(unlockGOButton.transform, plant, Page.Crops, true) as IUIItemRect;
                    }
                    break;
            }
        }
    }
}
