/*
 * Holds farm-wide progress: harvest count, swipes, season and harvest-mode flags, an idle
 * timestamp and sun-page profits. It also acts as a hub that lazily caches other collections and
 * resources. Gold is credited to three counters at once, and NextSeason turns the season's gold
 * into seeds before zeroing it. On load, Extract counts filled slots, rolls purchase priorities
 * and picks the start page, while Init and the ProfileLoaded message hook plant and slot events to
 * keep OpenedPlants and OpenedSlots current. UI and rank messages drive harvest mode, sun-profit
 * measurement and a delayed silo offer.
 */
using CyreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.FARM
{
    public class DataFarm : DataCollection, ISubscriber
    {
        #pragma warning disable CS0414

        /// <summary>
        /// Persisted as harvestMode; while it is true, a reload opens the NextSeason page.
        /// </summary>
        private bool harvestModeEnabled = false;
        private bool firstSeason = true;

        /// <summary>
        /// Time of the last non-idle moment, compared with IdleResultWindowDeltaTime on load to
        /// decide whether to show the idle result page.
        /// </summary>
        private double nonIdleTimeStamp;

        public long CurrentMonth;

        /// <summary>
        /// Incremented by NextSeason and persisted under the key harvested.
        /// </summary>
        private long harvestedTimes = 0;

        private long totalSwipes = 0;

        /// <summary>
        /// Holds the gold value taken when the Sun page opens, then the gold gained since then once
        /// SunResult is shown; see Reaction.
        /// </summary>
        private double sunProfits = 0;

        private DataPlants plants;
        private DataSlotsFarm slots;

        private DataResource seeds;
        private DataPurchases purchases;

        private DataResource seedsTotal;
        private DataSilos silos;

        private DataResource gold;
        private DataResource goldSeason;
        private DataResource goldTotal;

        private IRankSystem rank;

        private DataTimeBonus bonusSun;

        public bool FirstSeason
        {
            get
            {
                return firstSeason;
            }
        }
        public long HarvestedTimes
        {
            get
            {
                return harvestedTimes;
            }
        }
        public long TotalSwipes
        {
            get
            {
                return totalSwipes;
            }
        }
        public double SunProfits
        {
            get
            {
                return sunProfits;
            }
        }

        /// <summary>
        /// Random values from GetRnd; PurchaseWithPriority is re-rolled whenever the purchases
        /// collection changes.
        /// </summary>
        public int PurchaseWithPriority
        {
            get; private set;
        }

        public int PurchaseGemsWithPriority
        {
            get; private set;
        }

        public long OpenedPlants
        {
            get; private set;
        }

        public long OpenedSlots
        {
            get; private set;
        }

        public ReferenceFarm Reference
        {
            get
            {
                return (ReferenceFarm)base.Reference;
            }
        }

        protected override ReferenceType ReferenceType
        {
            get { return CyreLor.ReferenceType.Farm; }
        }


        /// <summary>
        /// Each collection and resource getter from here on looks up its target on first use and
        /// keeps it cached afterwards.
        /// </summary>
        public DataPlants Plants
        {
            get
            {
                if (plants == null)
                {
                    plants = ExtensionsBase.GetDatas<DataPlants>(CyreLor.ReferenceType.Plants);
                }
                return plants;
            }
        }
        public DataSlotsFarm Slots
        {
            get
            {
                if(slots == null)
                {
                    slots = ExtensionsBase.GetDatas<DataSlotsFarm>(CyreLor.ReferenceType.Slots);
                }
                return slots;
            }
        }
        public DataResource Seeds
        {
            get
            {
                if(seeds == null)
                {
                    seeds = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.seeds");
                }
                return seeds;
            }
        }
        public DataPurchases Purchases
        {
            get
            {
                if(purchases == null)
                {
                    purchases = ExtensionsBase.GetDatas<DataPurchases>(CyreLor.ReferenceType.Purchases);
                }
                return purchases;
            }
        }
        public DataResource SeedsTotal
        {
            get
            {
                if (seedsTotal == null)
                {
                    seedsTotal = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.seeds.total");
                }
                return seedsTotal;
            }
        }
        public DataSilos Silos
        {
            get
            {
                if(silos == null)
                {
                    silos = ExtensionsBase.GetDatas<DataSilos>(CyreLor.ReferenceType.Silos);
                }
                return silos;
            }
        }
        public DataResource Gold
        {
            get
            {
                if (gold == null)
                {
                    gold = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.gold");
                }
                return gold;
            }
        }
        public DataResource GoldSeason
        {
            get
            {
                if (goldSeason == null)
                {
                    goldSeason = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.gold.season");
                }
                return goldSeason;
            }
        }
        public DataResource GoldTotal
        {
            get
            {
                if (goldTotal == null)
                {
                    goldTotal = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.gold.total");
                }
                return goldTotal;
            }
        }
        public IRankSystem Rank
        {
            get
            {
                if(rank == null)
                {
                    rank = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem);
                }
                return rank;
            }
        }
        private DataTimeBonus BonusSun
        {
            get
            {
                if (bonusSun == null)
                {
                    bonusSun = ExtensionsBase.GetData<DataTimeBonus>(CyreLor.ReferenceType.TimeBonuses, "timeBonuses.sun");
                }
                return bonusSun;
            }
        }
        /// <summary>
        /// True while the sun time bonus has time left; Left is compared as a float.
        /// </summary>
        public bool IsBonusSunActive
        {
            get { return (float)BonusSun.Left > 0; }
        }
        public string Description
        {
            get
            {
                return "";
            }

            set
            {
                
            }
        }

        /// <summary>
        /// Sum of IncomeReady over all slots; 0 when there are none.
        /// </summary>
        public double CurrentTotalReadyIncome
        {
            get
            {
                double income = 0;
                for (int i = 0; i < Slots.Items.Count; i++)
                {
                    income += ((DataSlotFarm)Slots.Items[i]).IncomeReady;
                }
                return income;
            }
        }

        protected override void Init()
        {
            base.Init();

            ExtensionsBase.AddSubscriber(CyreLor.StaticType.UI, this);

            UpdateOpenedPlants();

            // Any plant part unlock re-counts opened plants.
            for(int i = 0; i < Plants.Items.Count; i++)
            {
                DataPlant plant = (DataPlant)Plants.Items[i];
                plant.OnPartUnlocked += UpdateOpenedPlants;
            }
        }

        /// <summary>
        /// A plant counts as opened when its Level is 0 or above; plants with a negative Level are
        /// not counted.
        /// </summary>
        private void UpdateOpenedPlants()
        {
            int length = 0;
            for (int i = 0; i < Plants.Items.Count; i++)
            {
                DataPlant plant = (DataPlant)Plants.Items[i];
                if (plant.Level >= 0)
                {
                    length++;
                }
            }
            OpenedPlants = length;
        }

        /// <summary>
        /// Parameterless overload used as the OnPlantAdded handler in Reaction; it runs with the
        /// side effects enabled.
        /// </summary>
        private void UpdateOpenedSlots()
        {
            UpdateOpenedSlots(false);
        }

        private void UpdateOpenedSlots(bool init)
        {
            int length = 0;
            for (int i = 0; i < Slots.Items.Count; i++)
            {
                DataSlotFarm slot = (DataSlotFarm)Slots.Items[i];
                if (slot.IsFilled)
                {
                    length++;
                }
            }

            // Each non-init call that counts exactly six filled slots calls Update on the
            // market-opening timer.
            if(!init && length == 6)
            {
                Reference.TimeMarketOpens.Update();
            }

            OpenedSlots = length;


            // The rate-us page is requested at three or more filled slots, once the TimeRateUs
            // timer has run out and the rateUs flag is still false. The current page is passed
            // along, and the timer is then updated.
            if (!init && length >= 3 && Reference.TimeRateUs.Left <= 0 && !ExtensionsBase.GetData<DataBool>(CyreLor.ReferenceType.Bools, "bools.rateUs").Value)
            {
                ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.RequestPage, Page.RateUs, ExtensionsBase.Instance<IUI>(CyreLor.StaticType.UI).CurrentPage);
                Reference.TimeRateUs.Update();
            }
        }

        protected override void Extract(Dictionary<string, object> fullData)
        {
            base.Extract(fullData);
            harvestedTimes = fullData.Extract<long>("harvested");
            totalSwipes = fullData.Extract<long>("totalSwipes");
            harvestModeEnabled = fullData.Extract<bool>("harvestMode");
            // A new profile has no such key yet and starts in its first season.
            firstSeason = fullData.Extract<bool?>("firstSeason") ?? true;
            nonIdleTimeStamp = fullData.Extract<double>("nonIdleTimeStamp");

            // init = true only counts filled slots, skipping the market timer and the rate-us
            // prompt while loading.
            UpdateOpenedSlots(true);

            UpdatePurchaseWithPriority();
            UpdateGemsPurchaseWithPriority();
            Purchases.OnChangedCollection += UpdatePurchaseWithPriority;

            // RankUp messages reach Reaction through this subscription; UI messages come through
            // the one made in Init.
            ExtensionsBase.AddSubscriber(CyreLor.StaticType.RankSystem, this);

            // Start page priority: an empty login name asks for a user name first, then a pending
            // harvest opens the next-season page, then a long idle gap with any automated slot
            // shows the idle result.
            if (string.IsNullOrEmpty(ExtensionsBase.GetData<DataString>(CyreLor.ReferenceType.Strings, "strings.login").Value))
            {
                ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.SetStartPage, Page.EditUserName);
            }
            else
            {
                if (harvestModeEnabled)
                {
                    ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.SetStartPage, Page.NextSeason);
                }
                else
                {
                    // For example, with a window of 600 and a stamp 900 older than now, the idle
                    // result page is set if any slot has Automation.
                    if (ExtensionMethods.CurrentTime() - nonIdleTimeStamp > Reference.IdleResultWindowDeltaTime)
                    {
                        for (int i = 0; i < Slots.Items.Count; i++)
                        {
                            if (((DataSlotFarm)Slots.Items[i]).Automation)
                            {
                                ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.SetStartPage, Page.IdleResult);
                                break;
                            }
                        }
                    }
                }
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            // Writes the same five keys that Extract reads.
            Dictionary<string, object> dict = base.Serialize();
            dict["harvested"] = harvestedTimes;
            dict["totalSwipes"] = totalSwipes;
            dict["harvestMode"] = harvestModeEnabled;
            dict["firstSeason"] = firstSeason;
            dict["nonIdleTimeStamp"] = nonIdleTimeStamp;
            return dict;
        }
    
        private void UpdatePurchaseWithPriority()
        {
            PurchaseWithPriority = ExtensionMethods.GetRnd(Purchases.Items.Count);
        }
        
        private void UpdateGemsPurchaseWithPriority()
        {
            // The bound is one more than the number of universal rewards.
            PurchaseGemsWithPriority = ExtensionMethods.GetRnd(ExtensionsBase.GetRefs<ReferenceRewardsUniversal>(CyreLor.ReferenceType.Rewards).Items.Count + 1);
        }

        public void UpdateNonIdleTimeStamp()
        {
            nonIdleTimeStamp = ExtensionMethods.CurrentTime();
            Send();
        }

        public void AddGold(double value)
        {
            Gold.Increment(value);
            GoldSeason.Increment(value);
            GoldTotal.Increment(value);
            Send();
        }

        public void NextSeason()
        {
            harvestModeEnabled = false;
            firstSeason = false;
            harvestedTimes++;

            // Seeds are computed from season gold before it is zeroed. With 1,000,000 season gold
            // and a coefficient of 0.001 this adds 1,000 seeds. Total gold is left unchanged.
            AddSeeds(GoldSeason.Value * ExtensionsBase.GetDatas<DataBonusesFarm>(CyreLor.ReferenceType.PermatentBonuses).Reference.SeedsIncomeCoefficient);

            Gold.Set(0d);
            GoldSeason.Set(0d);
            Send();
        }

        /// <summary>
        /// Total seeds grows alongside spendable seeds and is not reduced here.
        /// </summary>
        public void AddSeeds(double value)
        {
            Seeds.Increment(value);
            SeedsTotal.Increment(value);
            Send();
        }

        public void AddSwipe()
        {
            totalSwipes++;
            Send();
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // Harvest mode is saved, so a restart reopens the next-season page.
                case Message.ToHarvest:
                    harvestModeEnabled = true;
                    Send();
                    break;
                // Slot handlers are attached only after profile load. A profile already at rank 4
                // or above without the silo gets the offer.
                case Message.ProfileLoaded:
                    for(int i = 0; i < Slots.Items.Count; i++)
                    {
                        DataSlotFarm slot = (DataSlotFarm)Slots.Items[i];
                        slot.OnPlantAdded += UpdateOpenedSlots;
                    }

                    if (ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level >= 4 && !Silos.SiloReceived)
                    {
                        ExtensionsBase.Instance<ICoroutines>(CyreLor.StaticType.Coroutines).StartStaticCoroutine(this, CoroutineOfferSilo());
                    }
                    break;
                case Message.SetPage:
                    switch (parameters.Get<Page>(0))
                    {
                        // Sun stores the gold value on entering the Sun page, and SunResult
                        // replaces it with the gain: 500 at Sun and 800 at SunResult give 300.
                        case Page.Sun:
                            sunProfits = Gold.Value;
                            break;
                        case Page.SunResult:
                            sunProfits = Gold.Value - sunProfits;
                            break;
                    }
                    break;
                case Message.RankUp:
                    // Only the rank-up to exactly level 4 starts the offer; higher ranks are
                    // covered by the ProfileLoaded check.
                    if (parameters.Get<IRank>(0).Level == 4 && !Silos.SiloReceived)
                    {
                        ExtensionsBase.Instance<ICoroutines>(CyreLor.StaticType.Coroutines).StartStaticCoroutine(this, CoroutineOfferSilo());
                    }
                    break;
                case Message.SiloReceived:
                    Silos.SiloReceived = true;
                    Send();
                    break;
            }
        }

        /// <summary>
        /// Waits 5 seconds, then polls every 5 seconds until the UI is on the base page, sends
        /// SiloOffer, and a second later requests the SiloReceived page. WaitForSeconds uses scaled
        /// game time.
        /// </summary>
        private IEnumerator CoroutineOfferSilo()
        {
            yield return new WaitForSeconds(5);

            while(ExtensionsBase.Instance<IUI>(CyreLor.StaticType.UI).CurrentPage != Page.Base)
            {
                yield return new WaitForSeconds(5);
            }

            ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.SiloOffer);

            yield return new WaitForSeconds(1);

            ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.RequestPage, Page.SiloReceived);
        }
    }
}
