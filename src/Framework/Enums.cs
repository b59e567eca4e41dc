namespace CyreLor
{
    /// <summary>
    /// The kinds of data the profile holds and the reference data describes. A value's name is also
    /// the name of its section in the reference data file.
    /// </summary>
    public enum ReferenceType
    {
        Resources,
        Bools,
        Strings,
        Longs,
        Farm,
        Plants,
        Slots,
        TimeBonuses,
        Actions,
        TimeWarps,
        PermatentBonuses,
        Purchases,
        LootBox,
        Silos,
        RewardsCounter,
        Rewards
    }

    /// <summary>
    /// The registered services, each also a channel of subscribers.
    /// </summary>
    public enum StaticType
    {
        UI,
        ProfileCommon,
        RankSystem,
        Coroutines,
        Localization,
        SummaryInfo
    }

    public enum Message
    {
        RequestPage,
        SetStartPage,
        SetPage,
        ProfileLoaded,
        RankUp,
        IncomeCollected,
        ExpCollected,
        HarvestAnimation,
        SlotHarvested,
        ToHarvest,
        NextSeason,
        SiloOffer,
        SiloReceived,
        SiloCollect,
        ShopNotification,
        DailyNotification,
        DailyClaim,
        GardenModeChanged,
        GardenPCMModeChanged,
        OpenBox,
        ItemClick,
        RestoreTransactions
    }

    public enum Page
    {
        Base,
        Plant,
        Sun,
        Harvest,
        NextSeason,
        Market,
        NextSeasonBonus,
        Shop,
        PurchaseConfirm,
        Crops,
        LootBoxesInfo,
        PickPlant,
        SeedsInfo,
        Stat,
        Settings,
        Language,
        DailyBonus,
        Silo,
        SiloCollect,
        SiloReceived,
        BonusSun,
        SunResult,
        BonusCloud,
        IdleResult,
        AdsError,
        Tutorial,
        Tasks,
        RateUs,
        EditUserName,
        PrivatePolicy
    }

    public enum SettingName
    {
        Earning,
        Weight,
        Count,
        Mass,
        Duration,
        Reduction
    }

    public enum UIItemType
    {
        ItemShop,
        ItemSilo,
        ItemPlant,
        ItemSlot,
        ItemDailyBonus,
        ItemLevelSkin,
        ItemCropsLevel,
        ItemPickPlant,
        ItemPopup
    }

    /// <summary>
    /// The data layer and the slot view name the same states twice, so the second names are
    /// aliases of the first.
    /// </summary>
    public enum SlotState
    {
        Disabled,
        Enabled,
        Normal,
        PlantOn,
        PlantOff,
        Locked = Disabled,
        Empty = Enabled,
        EmptyPlant = PlantOn,
        EmptyPlantPartially = PlantOff
    }

    public enum GardenMode
    {
        Income,
        AddPlants
    }

    public enum PlantCountMode
    {
        PCM_1,
        PCM_10,
        PCM_Max
    }

    public enum PopupType
    {
        Interval,
        Profits
    }

    public enum IdleIncomeCollectType
    {
        Normal,
        Ads
    }

    public enum SoundMixer
    {
        UI,
        Effect,
        Engine
    }

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        OutQuart,
        OutBounce
    }

    public enum RotateMode
    {
        Fast
    }
}

namespace CyreLor.INC
{
    /// <summary>
    /// How a universal reward applies its amount.
    /// </summary>
    public enum RRUType
    {
        Addition,
        Multiplication
    }
}
