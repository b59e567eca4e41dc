/*
 * One farm garden slot. It holds a plant id and a seed count, turns them into an income value and
 * an interval, and accumulates ready income as time passes. UpdateInterval advances progress while
 * the game runs. UpdateIncomeAfterIdling rebuilds ready income from the last collection time after
 * the profile loads. CollectReadyIncome pays out to the farm and restamps that time. Seed-count
 * thresholds from the plants reference halve the interval and double the income, while permanent
 * bonuses add a profit multiplier, automation and a price discount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor.FARM
{
    public class DataSlotFarm : Data, ISubscriber
    {
        /// <summary>
        /// Highest threshold index already reported, where -1 means none. A modifier callback fires
        /// only when a higher index is first crossed, and Clear resets both indices to -1.
        /// </summary>
        int plantCountLastIntervalModConsidered = -1; 
        int plantCountLastProfitModConsidered = -1;

        /// <summary>
        /// Multipliers built from seed thresholds and bonuses. A value of 1 means no effect, and
        /// each one feeds into IncomeInterval or IncomeValue.
        /// </summary>
        double incomeIntervalMod = 1;
        int profitsModSeedsCount = 1;
        int profitsModBonuses = 1;

        /// <summary>
        /// Counter that throttles the debug log written in IncomeValue.
        /// </summary>
        int incomeValueRequest = 9;

        SlotState state = SlotState.Disabled;

        ReferencePlants refPlants;
        ReferencePlants RefPlants
        {
            get
            {
                if (refPlants == null)
                {
                    refPlants = ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants);
                }
                return refPlants;
            }
        }

        ReferencePlant refPlant;
        ReferencePlant RefPlant
        {
            get
            {
                if (refPlant == null)
                {
                    refPlant = ExtensionsBase.GetRef<ReferencePlant>(ReferenceType.Plants, PlantId);
                }
                return refPlant;
            }
        }

        /// <summary>
        /// incomeReady is income earned from whole intervals. additionalProfits holds extras from
        /// time warps and doubling, and IncomeReady adds the two together.
        /// </summary>
        double incomeProgressPercent;
        double incomeProgressTime;
        double currentIntervalStart;
        /// <summary>
        /// Set when a non-automated slot finishes an interval. If the slot is automated by the time
        /// UpdateIncomeAfterIdling runs, that method grants one extra interval. Collection clears
        /// the flag.
        /// </summary>
        bool notAutomatedIntervalCompleted;
        double additionalProfits;
        long seedsCount;
        bool automation;

        double incomeReady;


        DataFarm farm;
        DataFarm Farm
        {
            get
            {
                if (farm == null)
                {
                    farm = ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm);
                }

                return farm;
            }
        }

        IPrice CurrentPrice
        {
            get
            {
                // A slot with no seeds is priced by StartPrice for planting. Once seeds exist,
                // further seeds use Price.
                if (seedsCount == 0)
                {
                    return Reference.StartPrice;
                }
                else
                {
                    return Reference.Price;
                }
            }
        }

        public ReferenceSlotFarm Reference
        {
            get { return (ReferenceSlotFarm)base.Reference; }
        }

        public override long PriceDependenceValue
        {
            // The first seed does not raise the dependence: 1 seed gives 0, and 5 seeds give 4.
            get { return (long)Mathf.Max(0, SeedsCount - 1); }
        }

        public double IncomeInterval
        {
            get
            {
                // Example: a reference interval of 8 with two thresholds crossed (mod 0.25) and a
                // global mod of 1 gives 2.
                return Reference.IncomeInterval * incomeIntervalMod * IncomeIntervalGlobalMod;
            }
        }

        public double IncomeProgressPercent
        {
            get { return incomeProgressPercent; }
        }

        public double IncomeValue
        {
            get
            {
                // Starting at 9, the first read reaches 10, which is not above 10 / 1. So with mod
                // 1 the first log comes on the second read and then every eleventh read. A smaller
                // interval mod raises the limit, so logs come less often.
                incomeValueRequest++;
                if (incomeValueRequest > 10 / incomeIntervalMod)
                {
                    incomeValueRequest = 0;
                    UnityEngine.Debug.LogFormat(ExtensionMethods.FormatString("base {0} - plantLevelMod {1} - seedsCountMod {2} - shopBonusesMod {3} - seedsCount {4} - global {5}", "color:magenta"),
                        Reference.IncomeValue, DataPlant.ProfitsLevelBonus, profitsModSeedsCount, profitsModBonuses, SeedsCount, IncomeValueGlobalMod.ToFormatNumberFarm(3));
                }

                // Example: base 2, level bonus 1, seed mod 2, bonus mod 1, 30 seeds and global 1
                // give 2 × 1 × 2 × 1 × 30 × 1 = 120 per interval.
                return Reference.IncomeValue * DataPlant.ProfitsLevelBonus * profitsModSeedsCount * profitsModBonuses * SeedsCount * IncomeValueGlobalMod;
            }
        }

        public long SeedsCount
        {
            get { return seedsCount; }
        }

        public bool Automation
        {
            get { return automation; }
        }

        public double AddSeedsPrice(IPayer payer, long count = 1)
        {
           // Price of count more seeds, taken from StartPrice while the slot has no seeds.
           return CurrentPrice.GetAmount(payer, count);
        }

        public double IncomeReady
        {
            get { return incomeReady + additionalProfits; }
        }

        public double IncomePerSecond
        {
            get
            {
                // Non-automated slots report zero per-second income, so idle and time-warp income
                // built on this value is zero for them.
                if (!Automation) return 0f;
                return IncomeValue / IncomeInterval;
            }
        }

        private DataResource gold;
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

        public double IncomeValueGlobalMod
        {
            get { return ExtensionsBase.GetDatas<DataPlants>(ReferenceType.Plants).IncomeProfitGlobalMod; }
        }

        public double IncomeIntervalGlobalMod
        {
            get
            {
                return ExtensionsBase.GetDatas<DataPlants>(ReferenceType.Plants).IncomeIntervalGlobalMod;
            }
        }

        public double LastCollectedTS { get; set; }

        public string PlantId { get; set; }

        public bool IsFilled
        {
            get
            {
                return !string.IsNullOrEmpty(PlantId);
            }
        }

        public SlotState State
        {
            get { return state; }
            private set
            {
                state = value;

                if (OnStateChange != null)
                    OnStateChange();
            }
        }

        public Action OnStateChange { get; set; }

        public Action OnLocalIntervalModChanged { get; set; }

        public Action OnLocalProfitsModChanged { get; set; }

        public Action OnLocalBonusesModChanged { get; set; }

        public Action OnPlantAdded { get; set; }

        public Action OnSeedsAdded { get; set; }

        public Action OnClear { get; set; }

        public Action OnIncomeIncreased { get; set; }

        DataPlant dataPlant;

        public DataPlant DataPlant
        {
            get
            {
                // No plant id means no plant data, whatever is cached.
                if (PlantId.IsNullOrEmpty()) return null;

                // The cache is refreshed whenever the plant id differs from the cached plant's id,
                // so replanting picks up the new data.
                if (dataPlant == null || dataPlant.ReferenceId != PlantId)
                {
                    dataPlant = ExtensionsBase.GetData<DataPlant>(ReferenceType.Plants, PlantId);
                }
                return dataPlant;
            }
        }
        public string Description { get => ""; set => value = ""; }

        public void UpdateInterval(float delta)
        {
            // A non-automated slot stops advancing once an interval's income is waiting, until
            // that income is collected. Automated slots keep accruing.
            if (incomeReady == 0 || Automation)
            {
                incomeProgressTime += delta;
                incomeProgressPercent = (incomeProgressTime / IncomeInterval);

                if (incomeProgressTime >= IncomeInterval)
                {
                    // Time past the interval end is dropped. With an interval of 10, a running
                    // total of 10.3 restarts at 0, not 0.3.
                    incomeProgressTime = 0;
                    incomeProgressPercent = 0;

                    // Records where this interval ended. SaveCollectedTS without update uses it as
                    // the collection timestamp.
                    currentIntervalStart = ExtensionMethods.CurrentTime();
                    incomeReady += IncomeValue;

                    if (!Automation)// Добавляем тут, потому что поднялся доход, так что пора занести соответствующие изменения
                    {
                        notAutomatedIntervalCompleted = true;
                    }

                    if (OnIncomeIncreased != null)
                        OnIncomeIncreased();
                }
            }
        }

        public void UpdateIncomeAfterIdling()
        {
            var pastTime = ExtensionMethods.CurrentTime() - LastCollectedTS;
            // Counts whole intervals elapsed. Example: interval 10 and 35 elapsed gives 3.
            int intervalsNumber = (int)(pastTime / IncomeInterval);

            if (!Automation && intervalsNumber >= 1)//За офлайн копится только один промежуток
            {
                // Progress restarts at zero instead of keeping the leftover 5 from the example
                // above.
                intervalsNumber = 1;
                incomeProgressTime = 0;
                incomeProgressPercent = 0;
            }         
            else
            {
                // Automated, or less than one interval passed: the remainder becomes progress.
                // With 35 elapsed and interval 10, that leaves 5, or 0.5.
                incomeProgressTime = (pastTime - (intervalsNumber * IncomeInterval));
                incomeProgressPercent = (incomeProgressTime / IncomeInterval);
            }

            var oldValue = incomeReady;
            // incomeReady is replaced, not added to. An automated slot whose manual interval
            // finished before it was collected gets one interval more.
            incomeReady = GetIncomeForCustomIntervalsNumber(intervalsNumber + ((Automation && notAutomatedIntervalCompleted) ? 1 : 0));

            if (incomeReady > oldValue && OnIncomeIncreased != null)
                OnIncomeIncreased();
        }


        /// <summary>
        /// The plant id must be set before AddSeeds, because the price and the income both depend
        /// on it; if paying fails the slot stays empty.
        /// </summary>
        public void SetPlant(string plantId, IPayer payer)
        {
            PlantId = plantId;
            AddSeeds(1, payer);
            if (seedsCount == 0)
            {
                PlantId = null;
                return;
            }
            State = SlotState.Normal;

            // Without update, the timestamp is the recorded interval start if one exists,
            // otherwise now.
            SaveCollectedTS();

            if (OnPlantAdded != null)
                OnPlantAdded();
        }

        public void SetAutomation(bool auto)
        {
            automation = auto;
            // Restamps to now, so idle income after a mode switch is measured from the switch.
            SaveCollectedTS(true);
        }

        public void AddSeeds(long count, IPayer payer)
        {            
            // Pays with no callback. Seeds and modifiers change only when Pay returns true.
            if (CurrentPrice.Pay(payer, null, count))
            {
                seedsCount += count;
                // Modifiers are recomputed before Send so the saved values match the new seed
                // count.
                UpdateIncomeIntervalMod();
                UpdateProfitsModSeedsCount();
                Send();

                if (OnSeedsAdded != null)
                    OnSeedsAdded();
            }
        }

        public double CollectReadyIncome()
        {
            // Includes extras in the payout, then zeroes both parts and the manual-interval flag
            // before paying the farm.
            double incomeToCollect = IncomeReady;           
            incomeReady = 0;
            additionalProfits = 0;
            notAutomatedIntervalCompleted = false;            

            Farm.AddGold(incomeToCollect);
            // The next idle period is measured from this collection.
            SaveCollectedTS(true);
            return incomeToCollect;
        }

        public double GetReadyIncome()//Для офлайн получения наград из всех фермо-грядок
        {
            // Per-second income times the time since the last collection. This is zero for
            // non-automated slots.
            return GetIncomeSince(LastCollectedTS);
        }

        public void SaveCollectedTS(bool update = false)
        {
            // A start below 1 means none was recorded (Clear sets 0), so now is used instead.
            if (update || currentIntervalStart < 1)
            {
                currentIntervalStart = ExtensionMethods.CurrentTime();
            }

            // When update is false, the stamp is where the last interval ended. Time already spent
            // on the current interval is then counted again by UpdateIncomeAfterIdling.
            LastCollectedTS = currentIntervalStart;
            Send();
        }

        /// <summary>
        /// Returns the thresholds around seedsCount from both modifier lists merged. Lists [10, 25]
        /// and [15] sort to [10, 15, 25], so 12 seeds give (10, 15), 5 seeds give (0, 10), and 25
        /// or more give (0, 0).
        /// </summary>
        public KeyValuePair<int, int> GetClosestModCount()
        {
            List<int> counts = new List<int>();
            counts.AddRange(ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantCountIntervalsMods);
            counts.AddRange(ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantCountProfitMods);
            counts.Sort((int one, int two) => { return one.CompareTo(two); });

            for (int i = 0; i < counts.Count; i++)
            {
                if (seedsCount < counts[i])
                {
                    return new KeyValuePair<int, int>(i > 0 ? counts[i - 1] : 0, counts[i]);
                }
            }

            return new KeyValuePair<int, int>(0, 0);
        }

        private void UpdateIncomeIntervalMod(bool silentMode = false)
        {
            List<int> plantCountIntervalsMods = ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantCountIntervalsMods;
            double newMod = 1;
            bool modsCountChanged = false;

            for (int i = 0; i < plantCountIntervalsMods.Count; i++)
            {
                // The loop stops at the first threshold above seedsCount, and every entry before
                // it counts. Thresholds [10, 25, 50] with 30 seeds halve twice, giving 0.25.
                if (seedsCount < plantCountIntervalsMods[i])
                    break;

                newMod *= 0.5d;

                // Only a newly crossed index flags a change, so regaining a threshold after Clear
                // is announced but repeated recomputation is not.
                if (plantCountLastIntervalModConsidered < i)
                {
                    plantCountLastIntervalModConsidered = i; 
                    modsCountChanged = true;
                }
            }

            // Assigned even in silent mode; silentMode suppresses only the callback.
            incomeIntervalMod = newMod;

            if (modsCountChanged && !silentMode)
            {
                if (OnLocalIntervalModChanged != null)
                    OnLocalIntervalModChanged();
            }
        }

        private void UpdateProfitsModSeedsCount(bool silentMode = false)
        {
            var mods = ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantCountProfitMods;
            int newMod = 1;
            bool modsCountChanged = false;

            for (int i = 0; i < mods.Count; i++)
            {
                if (seedsCount < mods[i])
                    break;

                // Doubles per crossed threshold: [10, 25, 50] with 30 seeds gives 4.
                newMod *= 2;
                if (plantCountLastProfitModConsidered < i)
                {
                    plantCountLastProfitModConsidered = i;
                    modsCountChanged = true;
                }
            }

            profitsModSeedsCount = newMod;
            if (modsCountChanged && !silentMode)
            {
                if (OnLocalProfitsModChanged != null)
                    OnLocalProfitsModChanged();
            }
        }

        private void UpdateProfitsModBonuses()
        {
            // The bonus grade's Earning setting plus one. A current value of 0 keeps the
            // multiplier at 1, and 2 makes it 3. The int cast drops any fraction.
            var newMod = (int)ExtensionsBase.GetData<DataBonusFarm>(ReferenceType.PermatentBonuses, "pBonus.slot.profits." + Reference.Group).CurrentGrade.Settings[SettingName.Earning].current + 1;

            // The callback fires only when the value actually differs from the previous one.
            var modChanged = newMod != profitsModBonuses;
            profitsModBonuses = newMod;
            if (modChanged)
            {
                if (OnLocalBonusesModChanged != null)
                    OnLocalBonusesModChanged();
            }
        }

        public double GetIncomeSince(double sinceTimeStamp)
        {
            // Linear estimate from the current per-second rate, ignoring interval boundaries.
            return IncomePerSecond * (ExtensionMethods.CurrentTime() - sinceTimeStamp);
        }

        public double GetIncomeForCustomIntervalsNumber(int intervals)
        {
            return IncomeValue * intervals;
        }

        public void ChangeMode(GardenMode mode)
        {
            // Only slots with plant data change state. Empty slots keep theirs, and other modes
            // change nothing.
            switch (mode)
            {
                case GardenMode.Income:
                    {
                        if (DataPlant != null)
                        {
                            State = SlotState.Normal;
                        }
                    }
                    break;
                case GardenMode.AddPlants:
                    {
                        if (DataPlant != null)
                        {
                            State = SlotState.PlantOff;
                        }
                    }
                    break;
            }
        }

        public void ToggleProperState(IPayer payer, long pcmValue)
        {
            if (DataPlant == null)
            {
                // Empty slot: Locked when gold is below the first-seed price, Empty otherwise.
                State = (Gold.Value < AddSeedsPrice(payer) ? SlotState.Locked : SlotState.Empty);
            }
            else
            {
                if (State != SlotState.Normal)
                {
                    // Planted but not in Normal: compares gold to the price of pcmValue more
                    // seeds.
                    State = (Gold.Value < AddSeedsPrice(payer, pcmValue) ? SlotState.EmptyPlantPartially : SlotState.EmptyPlant);
                }
                else
                {
                    // Reassigned even though unchanged, so OnStateChange still fires.
                    State = SlotState.Normal;
                }
            }
        }

        public DataSlotFarm(string id, IReference reference) : base(id, reference)
        {
            // Registers for ProfileCommon messages so Reaction receives ProfileLoaded.
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);                       
        }

        public DataSlotFarm(Dictionary<string, object> data) : base(data)
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);            
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
            // Also subscribes to UI messages, which the constructors do not.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            PlantId = data.Extract<string>("plantId");           
            LastCollectedTS = data.Extract<double>("lastCollectedTS");
            currentIntervalStart = LastCollectedTS;//считалось еще до сохранения, так что тут исчезнувшие плюсы офлайна не учитываются
            // Stored as long and narrowed through int.
            seedsCount = (int)data.Extract<long>("seedsCount");
            incomeIntervalMod = data.Extract<double>("incomeIntervalMod");
            // The profit seed multiplier is stored under the key incomeValueMod, and
            // additionalProfits under timeWarp.
            profitsModSeedsCount = (int)data.Extract<long>("incomeValueMod");
            automation = data.Extract<bool>("automation");
            additionalProfits = data.Extract<double>("timeWarp");
            notAutomatedIntervalCompleted = data.Extract<bool>("notAutomatedIntervalCompleted");
            ((ReferencePrice)Reference.Price).DiscountId =(data.Extract<string>("discount"));
            
            // Both values are multipliers, so a stored 0 would zero the interval or income; 1 is
            // used instead.
            if (incomeIntervalMod == 0) incomeIntervalMod = 1;
            if (profitsModSeedsCount == 0) profitsModSeedsCount = 1;

            // Recomputes both modifiers from seedsCount, overriding the stored values. It records
            // crossed thresholds silently, so AddSeeds later announces only new ones.
            UpdateIncomeIntervalMod(true);
            UpdateProfitsModSeedsCount(true);
            // A slot without a plant keeps its current state.
            if (string.IsNullOrEmpty(PlantId)) return;
            State = SlotState.Normal;
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();

            // These keys match the ones read in Deserealize.
            data["plantId"] = PlantId;
            data["seedsCount"] = seedsCount;
            data["lastCollectedTS"] = LastCollectedTS;
            data["incomeIntervalMod"] = incomeIntervalMod;
            data["incomeValueMod"] = profitsModSeedsCount;
            data["automation"] = automation;
            data["timeWarp"] = additionalProfits;
            data["notAutomatedIntervalCompleted"] = notAutomatedIntervalCompleted;
            data["discount"] = ((ReferencePrice)Reference.Price).DiscountId;

            return data;
        }

        public void Clear()
        {
            // Resets to unplanted defaults, including the threshold indices, so the slot can be
            // planted again from scratch.
            PlantId = null;
            dataPlant = null;
            automation = false;
            seedsCount = 0;
            LastCollectedTS = 0;
            currentIntervalStart = 0;
            incomeIntervalMod = 1;
            profitsModSeedsCount = 1;
            incomeReady = 0;
            additionalProfits = 0;
            incomeProgressTime = 0;
            incomeProgressPercent = 0;
            notAutomatedIntervalCompleted = false;
            // Setting State fires OnStateChange before OnClear runs.
            State = SlotState.Disabled;
            plantCountLastIntervalModConsidered = -1;
            plantCountLastProfitModConsidered = -1;
            ((ReferencePrice)Reference.Price).DiscountId = "";

            if (OnClear != null)
                OnClear();
            Send();
        }

        /// <summary>
        /// Runs when the slot discount bonus changes, and puts a fixed discount id on the price.
        /// </summary>
        private void DiscountBought()
        {
            ((ReferencePrice)Reference.Price).DiscountId = "pBonus.discount.20";
            Send();
        }

        public void AddAdditionalProfit(double value = -1)
        {
            // The default -1 adds the current ready income again, doubling it: 50 ready becomes
            // 100. Any other value is added as given.
            additionalProfits += value == -1 ? IncomeReady : value;
            if (OnIncomeIncreased != null)
                OnIncomeIncreased();

            Send();
        }

        public void MultiplyCurrentIncomeTemporarily(double coeff)
        {
            // Subtracting additionalProfits leaves IncomeReady equal to the old total times coeff.
            // With 10 ready, 5 extra and coeff 2, incomeReady becomes 25 and IncomeReady becomes
            // 30.
            incomeReady = (IncomeReady * coeff) - additionalProfits;
            if (OnIncomeIncreased != null)
                OnIncomeIncreased();
        }

        public void Reaction(Message message, params object[] parameters)
        { 
            if (message == Message.ProfileLoaded)
            {
                // On profile load, the slot hooks its permanent bonuses: discount, profits (also
                // applied at once) and automation, which turns on when that bonus grade is 1.
                var bonusDiscount = ExtensionsBase.GetData<DataBonusFarm>(ReferenceType.PermatentBonuses, "pBonus.slot.discount." + Reference.Group);
                bonusDiscount.OnChangedItem += DiscountBought;

                var bonusProfits = ExtensionsBase.GetData<DataBonusFarm>(ReferenceType.PermatentBonuses, this.Reference.ProfitsBonusID);
                bonusProfits.OnChangedItem += () => { UpdateProfitsModBonuses(); };
                UpdateProfitsModBonuses();

                var bonusAutomation = ExtensionsBase.GetData<DataBonusFarm>(ReferenceType.PermatentBonuses, this.Reference.AutomationBonusID);
                bonusAutomation.OnChangedItem += () => { SetAutomation(bonusAutomation.Grade == 1); };

                // Idle income is rebuilt only for slots with a plant, after the profit bonus has
                // been applied.
                if (string.IsNullOrEmpty(PlantId)) return;

                UpdateIncomeAfterIdling(); 
            }
        }
    }
}
