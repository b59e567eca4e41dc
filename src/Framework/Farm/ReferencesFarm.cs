/*
 * Reference types for the farm, each built from a configuration dictionary: the farm-wide
 * settings, the plant catalogue with its display tables, a single plant, the slot collection and a
 * single garden slot. Each constructor hands the dictionary to its base and then extracts its own
 * keys. Nested objects such as prices and timers are built with References.Create and cast to the
 * type the property declares, so a nested entry of another type fails while the reference is being
 * constructed. When attached, ReferenceSlotFarm makes the slot's data the Owner of both of its
 * prices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The farm's timers, market rules, ad prices and background size.
    /// </summary>
    public class ReferenceFarm : ReferenceCollection
    {
        public RequirementTimeResource TimeMarketOpens { get; private set; }
        public RequirementTimeResource TimeRateUs { get; private set; }
        public RequirementTimeResource TimeDailyDouble { get; private set; }
        public double IdleResultWindowDeltaTime { get; private set; }
        public int MarketOpensAt { get; private set; }
        public ReferencePriceAds MarketPrice { get; private set; }
        public IPrice DailyDoublePrice { get; private set; }
        public Vector2 BackgroundSize { get; private set; }

        public ReferenceFarm(Dictionary<string, object> data) : base(data)
        {
            // The three farm timers are all RequirementTimeResource, each built from its own
            // nested dictionary.
            TimeMarketOpens = (RequirementTimeResource)References.Create(data.Extract<Dictionary<string, object>>("timeMarketOpens"));
            TimeRateUs = (RequirementTimeResource)References.Create(data.Extract<Dictionary<string, object>>("timeRateUs"));
            TimeDailyDouble = (RequirementTimeResource)References.Create(data.Extract<Dictionary<string, object>>("timeDailyDouble"));
            IdleResultWindowDeltaTime = data.Extract<double>("idleResultWindowDeltaTime");
            MarketOpensAt = data.Extract<int>("marketOpensAt");
            // The market price must be a ReferencePriceAds, while the daily double price only has
            // to implement IPrice.
            MarketPrice = (ReferencePriceAds)References.Create(data.Extract<Dictionary<string, object>>("marketPrice"));
            DailyDoublePrice = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("dailyDoublePrice"));
            // Read with ExtractVector into a Vector2, the same way a slot's position is read.
            BackgroundSize = data.ExtractVector("backgroundSize");
        }
    }

    /// <summary>
    /// The plants, the seed counts at which a slot's interval halves or its profit doubles, and the
    /// colours and icons of plant levels and rarities.
    /// </summary>
    public class ReferencePlants : ReferenceCollection
    {
        /// <summary>
        /// These are plain public fields rather than private-set properties, so any code holding
        /// this reference can reassign the lists after load.
        /// </summary>
        public List<int> plantCountIntervalsMods;
        public List<int> plantCountProfitMods;
        public int plantLevelsCount;
        /// <summary>
        /// Colour lists are read with ExtractColors: plant levels get a fill list and a border
        /// list, and rarities get a list of their own.
        /// </summary>
        public List<Color> plantLevelsColors;
        public List<Color> plantLevelsColorsBorder;
        public List<Color> plantRaritiesColors;
        public List<string> plantLevelsIcons;

        public ReferencePlants(Dictionary<string, object> data) : base(data)
        {
            plantCountIntervalsMods = data.ExtractList<int>("plantCountIntervalsMods");
            plantCountProfitMods = data.ExtractList<int>("plantCountProfitMods");
            // The level count is read separately from the colour and icon lists, and nothing here
            // checks that their lengths match it.
            plantLevelsCount = data.Extract<int>("plantLevelsCount");
            plantLevelsColors = data.ExtractColors("plantLevelsColors");
            plantLevelsColorsBorder = data.ExtractColors("plantLevelsColorsBorder");
            plantRaritiesColors = data.ExtractColors("plantRaritiesColors");
            plantLevelsIcons = data.ExtractList<string>("plantLevelsIcons");
        }
    }

    public class ReferencePlant : ReferenceBase
    {
        public bool Water { get; private set; }
        public double SeedsScale { get; private set; }
        public int SoundHarvest { get; private set; }
        public int Group { get; private set; }
        public int Rarity { get; private set; }

        /// <summary>
        /// The level the plant has in a new profile: -1 (locked) unless the data opens it.
        /// </summary>
        public int StartLevel { get; private set; }

        public ReferencePlant(Dictionary<string, object> data) : base(data)
        {
            Water = data.Extract<bool>("water");
            SeedsScale = data.Extract<double>("seedsScale");
            // A missing soundHarvest key gives -1, as a missing startLevel does. The other plant
            // keys are read without checking that they are present.
            SoundHarvest = data.ContainsKey("soundHarvest") ? data.Extract<int>("soundHarvest") : -1;
            Group = data.Extract<int>("group");
            Rarity = data.Extract<int>("rarity");
            StartLevel = data.ContainsKey("startLevel") ? data.Extract<int>("startLevel") : -1;
        }
    }

    public class ReferenceSlotsFarm : ReferenceCollection
    {
        /// <summary>
        /// The offline-earnings ads price lives on the slot collection, not on individual slots, so
        /// there is one such price for all of them.
        /// </summary>
        public IPrice OffLineEarningAdsPrice { get; private set; }

        public ReferenceSlotsFarm(Dictionary<string, object> data) : base(data)
        {
            OffLineEarningAdsPrice = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("offLineEarningAdsPrice"));
        }
    }

    /// <summary>
    /// One slot of the garden: its prices, its income, its group and the bonuses that act on it.
    /// </summary>
    public class ReferenceSlotFarm : ReferenceBase
    {
        /// <summary>
        /// Both slot prices must be ReferencePrice instances, because Attach casts them to set
        /// their Owner.
        /// </summary>
        public IPrice StartPrice { get; private set; }
        public IPrice Price { get; private set; }
        public double IncomeInterval { get; private set; }
        public double IncomeValue { get; private set; }
        public int Group { get; private set; }
        /// <summary>
        /// The three bonus links are stored as plain id strings, not as resolved references.
        /// </summary>
        public string AutomationBonusID { get; private set; }
        public string ProfitsBonusID { get; private set; }
        public string Prices20BonusID { get; private set; }
        public Vector2 Position { get; private set; }

        public ReferenceSlotFarm(Dictionary<string, object> data) : base(data)
        {
            StartPrice = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("startPrice"));
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
            IncomeInterval = data.Extract<double>("incomeInterval");
            IncomeValue = data.Extract<double>("incomeValue");
            Group = data.Extract<int>("group");
            AutomationBonusID = data.Extract<string>("automationBonusID");
            ProfitsBonusID = data.Extract<string>("profitsBonusID");
            Prices20BonusID = data.Extract<string>("prices20BonusID");
            Position = data.ExtractVector("position");
        }

        /// <summary>
        /// The slot's seed price grows with the seeds it holds.
        /// </summary>
        public override void Attach(Data data)
        {
            ((ReferencePrice)StartPrice).Owner = data;
            ((ReferencePrice)Price).Owner = data;
        }
    }
}
