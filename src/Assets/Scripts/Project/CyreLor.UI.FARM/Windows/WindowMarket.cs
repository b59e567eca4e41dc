/*
 * Shows the end-of-season market screen in one of two modes, chosen by the serialized nextSeason
 * flag. In market mode, AfterShow counts the filled farm slots and compares that count with
 * Farm.MarketOpensAt. Below the threshold it shows a locked requirement layout; otherwise it shows
 * the unlocked layout with the scaled season gold. Update then keeps the button label and the
 * countdown in step with MarketOpens.Left. In next-season mode, AfterShow only fills value4, and
 * the main button advances the farm. CheckToMarket relies on the opened count that AfterShow sets.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using CyreLor.FARM;

namespace CyreLor.UI.FARM
{
    public class WindowMarket : Window
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Button btnMarket;
        [SerializeField] private TextMeshProUGUI text1;
        [SerializeField] private TextMeshProUGUI text2;
        [SerializeField] private TextMeshProUGUI text3;
        [SerializeField] private TextMeshProUGUI value1;
        [SerializeField] private TextMeshProUGUI value2;
        [SerializeField] private TextMeshProUGUI value3;
        [SerializeField] private TextMeshProUGUI value4;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI buttonText;
        [SerializeField] private RectTransform imagesRectLocked;
        [SerializeField] private RectTransform imagesRectUnlocked;
        /// <summary>
        /// When true, this window serves as the next-season screen: the close button gets no
        /// listener, Update returns early and the main button starts a new season.
        /// </summary>
        [SerializeField] private bool nextSeason;

        /// <summary>
        /// Number of filled slots counted by the last AfterShow. Update and CheckToMarket compare
        /// it with Farm.MarketOpensAt, so it only reflects the slots as they were when the window
        /// was last shown.
        /// </summary>
        private int opened = 0;
        private ReferenceFarm farm;
        private RequirementTimeResource marketOpens;
        private ReferencePriceAds marketPrice;

        /// <summary>
        /// Resolved on first access and kept in the field afterwards; MarketOpens and MarketPrice
        /// both read through it.
        /// </summary>
        private ReferenceFarm Farm
        {
            get
            {
                if (farm == null)
                {
                    farm = ExtensionsBase.GetRefs<ReferenceFarm>(ReferenceType.Farm);
                }
                return farm;
            }
        }

        /// <summary>
        /// Stored after the first read, so later reads return the same object even if
        /// Farm.TimeMarketOpens is reassigned.
        /// </summary>
        private RequirementTimeResource MarketOpens
        {
            get
            {
                if (marketOpens == null)
                {
                    marketOpens = Farm.TimeMarketOpens;
                }
                return marketOpens;
            }
        }

        private ReferencePriceAds MarketPrice
        {
            get
            {
                if (marketPrice == null)
                {
                    marketPrice = Farm.MarketPrice;
                }
                return marketPrice;
            }
        }

        protected override void Init()
        {
            // Outside play mode Init stops here, so no listeners are registered on editor
            // instances.
            if (!Application.isPlaying)
            {
                return;
            }

            base.Init();

            // In next-season mode the close button is left with no handler.
            if (!nextSeason)
            {
                btnClose.onClick.AddListener(() => { ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base); });
            }
            btnMarket.onClick.AddListener(CheckToMarket);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            // Season gold total; the earnings shown are this value multiplied by the permanent
            // seeds income coefficient.
            DataResource goldSeason = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold.season");
            // Earnings are floored after scaling, e.g. 1234 season gold at coefficient 1.5 gives
            // 1851, not 1851.0.
            double value = Math.Floor(goldSeason.Value * ExtensionsBase.GetDatas<CyreLor.FARM.DataBonusesFarm>(ReferenceType.PermatentBonuses).Reference.SeedsIncomeCoefficient);

            if (nextSeason)
            {
                value4.SetText("+" + value.ToFormatNumberFarm(3));
            }
            else
            {
                imagesRectLocked.localScale = new Vector3(1f, 1f, 1f);
                title.SetText("market_title".Translate());
                value4.SetText("");

                // Recounted from zero on each show, so slots filled since the last opening change
                // the unlock state.
                opened = 0;
                DataSlotsFarm slots = ExtensionsBase.GetDatas<DataSlotsFarm>(ReferenceType.Slots);
                for (int i = 0; i < slots.Items.Count; i++)
                {
                    if (((DataSlotFarm)slots.Items[i]).IsFilled)
                    {
                        opened++;
                    }
                }

                // Example: with MarketOpensAt at 3 and two filled slots, the locked layout and the
                // understood button appear; with three or more filled slots, the unlocked layout
                // is shown.
                if (opened < Farm.MarketOpensAt)
                {
                    imagesRectLocked.gameObject.SetActive(true);
                    imagesRectUnlocked.gameObject.SetActive(false);
                    text1.SetText("market_requirement".Translate());
                    text2.gameObject.SetActive(true);
                    text3.gameObject.SetActive(false);
                    value3.gameObject.SetActive(false);
                    buttonText.SetText("market_understood".Translate());
                }
                else
                {
                    imagesRectLocked.gameObject.SetActive(false);
                    imagesRectUnlocked.gameObject.SetActive(true);
                    text1.SetText("market_about".Translate());
                    value1.SetText("+" + value.ToFormatNumberFarm(3));
                    // The second figure is twice the floored earnings, shown as a percentage; for
                    // example, 1851 becomes +3702%.
                    value2.SetText("+" + (value * 2f).ToFormatNumberFarm(3) + "%");
                    text2.gameObject.SetActive(false);
                    text3.gameObject.SetActive(true);
                    value3.gameObject.SetActive(true);
                }
            }
        }

        private void Update()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (nextSeason)
            {
                return;
            }

            // Only the unlocked market mode refreshes here; the locked layout keeps the labels
            // that AfterShow set.
            if (opened >= Farm.MarketOpensAt)
            {
                // At zero or below, the button offers going to the market; while time remains, it
                // offers the ad option.
                buttonText.SetText(MarketOpens.Left <= 0 ? "market_toMarket".Translate() : "market_ad".Translate());

                // A negative value hides the countdown row, while exactly zero still shows a
                // formatted time. Once hidden, the row is only shown again by the next AfterShow.
                if (MarketOpens.Left < 0)
                {
                    text3.gameObject.SetActive(false);
                    value3.gameObject.SetActive(false);
                }
                else
                {
                    // Left is cast to int before it is formatted as a time string.
                    value3.SetText(((int)MarketOpens.Left).GetTimeString(3, true, false, false, false, false, false));
                }
            }
        }

        /// <summary>
        /// Routes the single main button by mode and state: it starts the next season, goes to
        /// harvest once the timer has run out, pays the ad price while the timer is running, or
        /// closes the window while the market is locked.
        /// </summary>
        private void CheckToMarket()
        {
            if (nextSeason)
            {
                NextSeason();
            }
            else
            {
                if (opened >= Farm.MarketOpensAt)
                {
                    if (MarketOpens.Left <= 0)
                    {
                        ToHarvest();
                    }
                    else
                    {
                        // Pay is attempted only after Check succeeds for an amount of one, so an
                        // unaffordable price makes the click do nothing. Harvest follows only if
                        // the payment callback reports completion.
                        if (MarketPrice.Check(Payer, 1))
                        {
                            MarketPrice.Pay(Payer, OnAdsComplete, 1);
                        }
                    }
                }
                else
                {
                    // In the locked layout, the button acts as an acknowledgement and only closes
                    // the window.
                    Close(-1);
                }
            }
        }

        private void OnAdsComplete(bool complete)
        {
            if (complete)
            {
                ToHarvest();
            }
        }

        /// <summary>
        /// Requests the harvest page first, then broadcasts ToHarvest to UI listeners.
        /// </summary>
        private void ToHarvest()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Harvest);
            ExtensionsBase.Reaction(StaticType.UI, Message.ToHarvest);
        }

        /// <summary>
        /// Farm data advances before the NextSeason message is sent, so listeners receive it after
        /// the season has changed; the bonus page is requested last.
        /// </summary>
        private void NextSeason()
        {
            CyreLor.FARM.DataFarm farm = ExtensionsBase.GetDatas<CyreLor.FARM.DataFarm>(ReferenceType.Farm);
            farm.NextSeason();
            ExtensionsBase.Reaction(StaticType.UI, Message.NextSeason);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.NextSeasonBonus);
        }
    }
}
