using System;
using System.Collections.Generic;
using CyreLor.FARM;

namespace CyreLor
{
    /// <summary>
    /// The player's plants, and the income mods that act on every slot: the bonuses not tied to
    /// a slot, the time bonuses in force and the seeds held.
    /// </summary>
    public class DataPlants : DataCollection, ISubscriber
    {
        private double lastProfitMod = 1;
        private double lastIntervalMod = 1;

        public Action OnProfitGlobalModChanged;
        public Action OnIntervalGlobalModChanged;

        public string Description { get; set; }

        protected override ReferenceType ReferenceType => ReferenceType.Plants;

        public new ReferencePlants Reference => (ReferencePlants)base.Reference;

        public DataPlants()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        protected override Data Create(Dictionary<string, object> dictionary) => new DataPlant(dictionary);

        protected override Data Create(IReference reference) => new DataPlant(Items.Count.ToString(), reference);

        /// <summary>
        /// Each seed adds the summed seed weight in percent; each bonus multiplies by its earning
        /// plus one.
        /// </summary>
        public double IncomeProfitGlobalMod
        {
            get
            {
                ISummaryInfo summary = StaticType.SummaryInfo.Instance<ISummaryInfo>();
                DataResource seeds = ReferenceType.Resources.GetData<DataResource>("resources.seeds");
                double mod = 1 + (summary?.GetSummary(SettingName.Weight).Bonus ?? 0) * (seeds?.Value ?? 0) / 100;
                foreach (DataBonusFarm bonus in Bonuses)
                {
                    if (!bonus.Reference.SlotAttachment && bonus.CurrentGrade != null)
                    {
                        mod *= 1 + bonus.CurrentGrade.Settings[SettingName.Earning].current;
                    }
                }
                foreach (DataTimeBonus bonus in TimeBonuses)
                {
                    mod *= 1 + bonus.GetBonus(SettingName.Earning);
                }
                return mod;
            }
        }

        /// <summary>
        /// A time bonus in force with a Count runs every slot that many times faster.
        /// </summary>
        public double IncomeIntervalGlobalMod
        {
            get
            {
                double mod = 1;
                foreach (DataTimeBonus bonus in TimeBonuses)
                {
                    double speed = bonus.GetBonus(SettingName.Count);
                    if (speed > 0)
                    {
                        mod /= speed;
                    }
                }
                return mod;
            }
        }

        private List<Data> Bonuses => ReferenceType.PermatentBonuses.GetDatas<DataCollection>()?.Items ?? new List<Data>();

        private List<Data> TimeBonuses => ReferenceType.TimeBonuses.GetDatas<DataCollection>()?.Items ?? new List<Data>();

        public void Reaction(Message message, params object[] parameters)
        {
            if (message != Message.ProfileLoaded)
            {
                return;
            }
            lastProfitMod = IncomeProfitGlobalMod;
            lastIntervalMod = IncomeIntervalGlobalMod;
            ReferenceType.Resources.GetData<DataResource>("resources.seeds").OnChangedItem += CheckMods;
            ReferenceType.PermatentBonuses.GetDatas<DataCollection>().OnChangedCollection += CheckMods;
            ReferenceType.TimeBonuses.GetDatas<DataCollection>().OnChangedCollection += CheckMods;
        }

        private void CheckMods()
        {
            double profit = IncomeProfitGlobalMod;
            double interval = IncomeIntervalGlobalMod;
            if (profit != lastProfitMod)
            {
                lastProfitMod = profit;
                OnProfitGlobalModChanged?.Invoke();
            }
            if (interval != lastIntervalMod)
            {
                lastIntervalMod = interval;
                OnIntervalGlobalModChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// A plant of the collection. Below level 0 it is locked and its four corners open one by
    /// one; from level 0 it can be planted, and each full square of parts raises its level, up to
    /// the last level, where it is completed.
    /// </summary>
    public class DataPlant : Data
    {
        private const int CornersCount = 4;
        private const int GridPartsCount = 9;

        public int Level { get; private set; } = -1;

        public long UnlockState { get; private set; }

        public Action OnPartUnlocked;
        public Action OnLevelUp;

        public new ReferencePlant Reference => (ReferencePlant)base.Reference;

        public DataPlant(string id, IReference reference) : base(id, reference)
        {
            Level = ((ReferencePlant)reference).StartLevel;
        }

        public DataPlant(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Level = data.Extract<int>("level");
            UnlockState = data.Extract<long>("unlockState");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["level"] = (long)Level;
            data["unlockState"] = UnlockState;
            return data;
        }

        private int MaxLevel => ReferenceType.Plants.GetRefs<ReferencePlants>().plantLevelsCount - 1;

        public int PartsCount => Level < 0 ? CornersCount : GridPartsCount;

        /// <summary>
        /// Shown in the collection: opened, or with a corner open.
        /// </summary>
        public bool Unlocked => Level >= 0 || UnlockState != 0;

        public bool Completed => Level >= MaxLevel;

        /// <summary>
        /// Each level from 1 adds a quarter to the plant's profit.
        /// </summary>
        public double ProfitsLevelBonus => 1 + 0.25 * Math.Max(0, Level);

        /// <summary>
        /// A part not yet unlocked, picked at random (0 when every part is).
        /// </summary>
        public int GetRandomUpgradable()
        {
            var parts = new List<int>();
            for (int i = 0; i < PartsCount; i++)
            {
                if ((UnlockState & (1L << i)) == 0)
                {
                    parts.Add(i);
                }
            }
            return parts.Count == 0 ? 0 : parts.GetAtRandom();
        }

        /// <summary>
        /// Unlocks a part; a full set of parts raises the level and starts the next set.
        /// </summary>
        public void UpgradeAt(int part)
        {
            if (Completed)
            {
                return;
            }
            UnlockState |= 1L << part;
            if (UnlockState == (1L << PartsCount) - 1)
            {
                Level++;
                UnlockState = 0;
                Send();
                OnPartUnlocked?.Invoke();
                OnLevelUp?.Invoke();
                return;
            }
            Send();
            OnPartUnlocked?.Invoke();
        }
    }
}
