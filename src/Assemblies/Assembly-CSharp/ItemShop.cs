/*
 * Renders one shop offer as a clickable card and buys that offer when the card is clicked.
 * Initialize stores the page and the offer, then InitShopItem chooses the layout, texts, price and
 * colours for the offer's kind: bonus, action, time warp or real-money purchase. For every offer
 * except purchases, the card subscribes UpdateButton to the offer resource's OnChangedItem, so the
 * button's interactable state follows EnoughMoney. Before the card drops its data,
 * re-initialization and DestroySelf remove that handler. OnClick dispatches on the page: the Shop
 * page buys the offer directly, and the Crops page adds extra loot-box steps for each action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyreLor.FARM;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace CyreLor.UI.FARM
{
    public class ItemShop : UIBase, IUIItemRect
    {
        /// <summary>
        /// Sound id played after every click; the default of -1 is passed to Sounds.Play as is.
        /// </summary>
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] private int soundClick = -1;
        [SerializeField]
        private UnityEngine.UI.Button button;
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private TextMeshProUGUI price;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Image frame;
        [SerializeField]
        private Image header;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Image iconPrice;
        [SerializeField]
        private Image iconBoxesCount;
        [SerializeField]
        private Image automationIcon;
        [SerializeField]
        private Image shadowIcon;
        [SerializeField]
        private TextMeshProUGUI crown;
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI textBoxesCount;
        [SerializeField]
        private TextMeshProUGUI textBloxker;

        /// <summary>
        /// Offer shown by the card; it stays null until Initialize runs, and the members that read
        /// it rely on Initialize having run first.
        /// </summary>
        private IShopItemData data;

        private DataLootBoxesFarm lBoxes;

        private DataResource gold;

        private DataResource seeds;

        private DataResource gems;

        /// <summary>
        /// Defaults to Shop and is overwritten by Initialize; it decides both the header rule in
        /// InitShopItem and the branch OnClick takes.
        /// </summary>
        private Page page = Page.Shop;

        private RectTransform rect;

        public int ID { get; set; }

        public UIItemType ItemType => UIItemType.ItemShop;

        /// <summary>
        /// These lazy lookups cache the first non-null result; a null result is looked up again on
        /// the next access.
        /// </summary>
        private DataLootBoxesFarm LBoxes
        {
            get
            {
                if (lBoxes == null)
                {
                    lBoxes = ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox);
                }
                return lBoxes;
            }
        }

        private DataResource Gold
        {
            get
            {
                if (gold == null)
                {
                    gold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
                }
                return gold;
            }
        }

        private DataResource Seeds
        {
            get
            {
                if (seeds == null)
                {
                    seeds = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.seeds");
                }
                return seeds;
            }
        }

        private DataResource Gems
        {
            get
            {
                if (gems == null)
                {
                    gems = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gems");
                }
                return gems;
            }
        }

        public RectTransform Rect
        {
            get
            {
                if (rect == null)
                {
                    rect = gameObject.GetComponent<RectTransform>();
                }
                return rect;
            }
        }

        /// <summary>
        /// Unsubscribes before destroying, mirroring the IsPurchase check in InitShopItem, so the
        /// resource no longer calls UpdateButton on a destroyed card.
        /// </summary>
        public void DestroySelf()
        {
            if (data != null && !data.IsPurchase)
            {
                data.Resource.OnChangedItem -= UpdateButton;
            }
            Object.Destroy(gameObject);
        }

        protected override void Awake()
        {
            base.Awake();
            // Registered once per instance in Awake, so calling Initialize again never adds a
            // second click handler.
            button.onClick.AddListener(OnClick);
        }

        public void Initialize(params object[] parameters)
        {
            page = parameters.Get<Page>(0);
            // The card stops following the resource of the offer it showed before.
            if (data != null && !data.IsPurchase)
            {
                data.Resource.OnChangedItem -= UpdateButton;
            }
            data = parameters.Get<IShopItemData>(0);
            InitShopItem();
        }

        private void InitShopItem()
        {
            Sprite sprite = ResourcesLoader.Load<Sprite>(data.Icon);
            if (sprite != null)
            {
                icon.sprite = sprite;
            }
            // checkMoney keeps the button's interactable state tied to EnoughMoney; showPrice writes
            // the currency price. The free loot box clears both, because it is always clickable and
            // shows "free" instead of a price.
            bool checkMoney = true;
            bool showPrice = true;
            // The header shows for any gem-priced offer, or on the Crops page for any action
            // except the single loot box; for example, a gold-priced common loot box on Crops
            // shows a header, but the same box on Shop does not.
            bool showHeader = data.Price.ResourceId == "resources.gems" || (page == Page.Crops && data.Action.ReferenceId != "actions.lootBox.single");
            header.gameObject.SetActive(showHeader);
            if (showHeader)
            {
                // With a header, the icon shrinks to 280x280; this branch does not touch
                // anchoredPosition.
                icon.rectTransform.sizeDelta = new Vector2(280f, 280f);
                shadowIcon.rectTransform.sizeDelta = new Vector2(280f, 280f);
            }
            else
            {
                icon.rectTransform.sizeDelta = new Vector2(320f, 380f);
                shadowIcon.rectTransform.sizeDelta = new Vector2(320f, 380f);
                // Without a header, automation bonuses get a smaller 280x280 icon raised to y 70;
                // other offers get 320x320 at y 55.
                if (data.IsBonus && data.Bonus.ReferenceId.Contains("pBonus.automation."))
                {
                    icon.rectTransform.anchoredPosition = new Vector2(0f, 70f);
                    icon.rectTransform.sizeDelta = new Vector2(280f, 280f);
                    shadowIcon.rectTransform.anchoredPosition = new Vector2(0f, 70f);
                    shadowIcon.rectTransform.sizeDelta = new Vector2(280f, 280f);
                }
                else
                {
                    icon.rectTransform.anchoredPosition = new Vector2(0f, 55f);
                    icon.rectTransform.sizeDelta = new Vector2(320f, 320f);
                    shadowIcon.rectTransform.anchoredPosition = new Vector2(0f, 55f);
                    shadowIcon.rectTransform.sizeDelta = new Vector2(320f, 320f);
                }
            }
            // The title key is the Name key with every "name" replaced by "title", then
            // translated; the body texts below use "text" the same way.
            title.SetText(data.Name.Replace("name", "title").Translate());
            if (data.IsBonus)
            {
                automationIcon.gameObject.SetActive(false);
                // Only the next grade of a bonus can be bought: with Bonus.Grade at 2, only the
                // card whose Grade.Level is 3 shows the button, and every other card shows
                // textBloxker instead.
                bool buyable = data.Grade.Level == data.Bonus.Grade + 1;
                button.gameObject.SetActive(buyable);
                textBloxker.gameObject.SetActive(!buyable);
                if (data.Bonus.ReferenceId.Contains("pBonus.automation."))
                {
                    automationIcon.gameObject.SetActive(true);
                    // The shadow sprite path is the icon path with every "icon" replaced by
                    // "shadow".
                    shadowIcon.sprite = ResourcesLoader.Load<Sprite>(data.Icon.Replace("icon", "shadow"));
                    shadowIcon.gameObject.SetActive(true);
                }
                if (data.Bonus.Reference.SlotAttachment)
                {
                    if (data.Bonus.ReferenceId.Contains("slot.profits."))
                    {
                        // Slot profit bonuses fill the translated format with the plant's text and
                        // the count followed by "X", so a count of 2 renders as "2X".
                        text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), data.Plant.Reference.Name.Replace("name", "text").Translate(), data.Grade.Settings[SettingName.Count].current + "X"));
                    }
                    else
                    {
                        text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), data.Plant.Reference.Name.Replace("name", "text").Translate()));
                    }
                }
                else
                {
                    // The crown shows only for the permanent profits bonus.
                    crown.gameObject.SetActive(data.Bonus.ReferenceId == "pBonus.profits.permanent");
                    switch (data.Bonus.ReferenceId)
                    {
                        case "pBonus.seeds.profits":
                            // The count is cast to int before GetLocatizedInclination, so any
                            // fractional part is dropped.
                            text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), ((int)data.Grade.Settings[SettingName.Count].current).GetLocatizedInclination("count", true)));
                            break;
                        case "pBonus.seeds":
                            text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), data.Grade.Settings[SettingName.Count].current));
                            break;
                        case "pBonus.seeds.percent":
                            text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), data.Grade.Settings[SettingName.Count].current));
                            break;
                        case "pBonus.profits.permanent":
                            text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), data.Grade.Settings[SettingName.Count].current, data.Grade.Settings[SettingName.Mass].current));
                            break;
                        default:
                            text.SetText(data.Name.Replace("name", "text").Translate());
                            break;
                    }
                }
            }
            else if (data.IsAction)
            {
                switch (data.Action.ReferenceId)
                {
                    case "actions.lootBox.common":
                        textBoxesCount.SetText(data.Action.Reference.Reward.Amount.ToString());
                        iconBoxesCount.gameObject.SetActive(true);
                        break;
                    case "actions.lootBox.free":
                        // The free-box card shows how many loot boxes are owned rather than the
                        // reward amount.
                        textBoxesCount.SetText(ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox).Owned.ToString());
                        iconBoxesCount.gameObject.SetActive(true);
                        button.interactable = true;
                        price.SetText("stuff_free".Translate());
                        price.rectTransform.anchoredPosition = new Vector2(0f, 5f);
                        iconPrice.gameObject.SetActive(false);
                        // Clearing these flags skips both the currency price and the EnoughMoney
                        // binding below, so the free box stays clickable.
                        checkMoney = false;
                        showPrice = false;
                        break;
                    default:
                        iconBoxesCount.gameObject.SetActive(false);
                        break;
                }
                text.SetText(data.Name.Replace("name", "text").Translate());
            }
            else if (data.IsTimeWarp)
            {
                // The time-warp text is filled with the reward's Seconds, formatted through
                // GetTimeString.
                text.SetText(string.Format(data.Name.Replace("name", "text").Translate(), ((ReferenceRewardEarning)data.TimeWarp.Reference.Reward).Seconds.GetTimeString(1, false, false, false, false, false, true)));
            }
            else if (data.IsPurchase)
            {
                text.SetText(data.Name.Replace("name", "text").Translate());
                // Purchase offers show FullPrice as given, without the currency icon.
                price.SetText(data.Purchase.FullPrice);
                price.rectTransform.anchoredPosition = new Vector2(0f, price.rectTransform.anchoredPosition.y);
                iconPrice.gameObject.SetActive(false);
                button.interactable = true;
                background.color = GetColor(data.Price.ResourceId);
                frame.color = GetColor(data.Price.ResourceId, frame: true);
                header.color = GetColor(data.Price.ResourceId, header: true);
                showPrice = false;
                // Returns before the shared tail, so purchases never subscribe to resource
                // changes; this matches the IsPurchase checks in Initialize and DestroySelf. Their
                // colours are set just above for the same reason.
                return;
            }
            if (showPrice)
            {
                price.SetText(data.Price.GetAmount(Payer).ToFormatNumberFarm());
                iconPrice.sprite = ResourcesLoader.Load<Sprite>(data.Price.Icon);
            }
            if (!data.IsPurchase)
            {
                if (checkMoney)
                {
                    button.interactable = data.EnoughMoney;
                }
                // Removing before adding keeps exactly one subscription if InitShopItem runs again
                // for the same offer.
                data.Resource.OnChangedItem -= UpdateButton;
                data.Resource.OnChangedItem += UpdateButton;
            }
            background.color = GetColor(data.Price.ResourceId);
            frame.color = GetColor(data.Price.ResourceId, frame: true);
            header.color = GetColor(data.Price.ResourceId, header: true);
        }

        /// <summary>
        /// Called by the resource's OnChangedItem, so the button re-enables or disables as soon as
        /// the player's balance changes.
        /// </summary>
        private void UpdateButton()
        {
            button.interactable = data.EnoughMoney;
        }

        /// <summary>
        /// For each currency, the frame colour is the darkest, the header mid-tone and the
        /// background the brightest. When both flags are set, frame wins. Unknown ids, including a
        /// null id, fall through to white.
        /// </summary>
        private Color GetColor(string id, bool frame = false, bool header = false)
        {
            switch (id)
            {
                case "resources.gold":
                    if (frame)
                    {
                        return new Color(0.2666667f, 0.172549f, 0f);
                    }
                    if (header)
                    {
                        return new Color(0.7058824f, 0.4941176f, 0.1176471f);
                    }
                    return new Color(1f, 0.6980392f, 0.1647059f);
                case "resources.seeds":
                    if (frame)
                    {
                        return new Color(0.05098039f, 0.1764706f, 0.03921569f);
                    }
                    if (header)
                    {
                        return new Color(0.1372549f, 0.4862745f, 0.2588235f);
                    }
                    return new Color(0.2f, 0.6901961f, 0.3647059f);
                case "resources.gems":
                    if (frame)
                    {
                        return new Color(0f, 0.1411765f, 0.2392157f);
                    }
                    if (header)
                    {
                        return new Color(0f, 0.3098039f, 0.5294118f);
                    }
                    return new Color(0f, 0.4392157f, 0.7490196f);
                case "resources.money":
                    if (frame)
                    {
                        return new Color(0f, 0.1607843f, 0.2078431f);
                    }
                    if (header)
                    {
                        return new Color(0f, 0.4745098f, 0.627451f);
                    }
                    return new Color(0f, 0.6705883f, 0.8901961f);
                default:
                    return Color.white;
            }
        }

        private void UpdateUI()
        {
            textBoxesCount.SetText(ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox).Owned.ToString());
            button.interactable = ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox).Owned > 0;
        }

        public void Move(int index)
        {
        }

        /// <summary>
        /// The click sound plays after the purchase logic, whichever branch runs.
        /// </summary>
        private void OnClick()
        {
            switch (page)
            {
                case Page.Shop:
                    // On the Shop page every offer kind goes through the offer's own Buy.
                    data.Buy(Payer, false);
                    break;
                case Page.Crops:
                    // On the Crops page only the four loot-box actions listed here do anything;
                    // any other action id buys nothing but still plays the sound.
                    switch (data.Action.ReferenceId)
                    {
                        case "actions.lootBox.free":
                            // The free-box card spends no currency itself and buys the common loot
                            // box directly.
                            ExtensionsBase.GetData<DataLootBoxFarm>(ReferenceType.LootBox, "lootBox.common").Buy(Payer, false, null);
                            break;
                        case "actions.lootBox.single":
                            // Order matters: the box is paid at the price it shows, then the
                            // purchase count is updated and the action repriced before the box
                            // opens, so the offer then shows the next price. The action is found
                            // by id, as the reward has already turned this card into the free box.
                            data.Buy(Payer, true);
                            LBoxes.OneBought(false);
                            ExtensionsBase.GetData<DataAction>(ReferenceType.Actions, "actions.lootBox.single").Reference.Price.Amount = LBoxes.CurrentPrice;
                            ExtensionsBase.GetData<DataLootBoxFarm>(ReferenceType.LootBox, "lootBox.common").Buy(Payer, false, null);
                            break;
                        case "actions.lootBox.common":
                            data.Buy(Payer, true);
                            break;
                        case "actions.lootBox.golden":
                            data.Buy(Payer, true);
                            // The golden box is paid first, recorded as bought, then the golden
                            // loot box is bought; unlike the single box, nothing is repriced here.
                            LBoxes.OneBought(true);
                            ExtensionsBase.GetData<DataLootBoxFarm>(ReferenceType.LootBox, "lootBox.golden").Buy(Payer, false, null);
                            break;
                    }
                    break;
            }
            Sounds.Play(soundClick);
        }
    }
}
