/*
 * Collection of farm slots that combines their income. It sums per-second earnings, and spreads
 * time-warp, daily doubling and temporary multipliers over filled slots. It holds offline income
 * until it is claimed, once over, or twice over after an ads payment. It listens to UI messages:
 * each income collection raises a chance to spawn experience on the slot view, and a new season
 * clears every slot.
 */
using System;
using System.Collections.Generic;
using CyreLor.UI.FARM;
using UnityEngine;
using CyreLor.UI;

namespace CyreLor.FARM
{
    [System.Serializable]
    public class DataSlotsFarm : DataCollection, ISubscriber
    {
        /// <summary>
        /// Grows by 0.5 per collection and resets when experience spawns. Its integer part modulo
        /// 100 is the spawn chance.
        /// </summary>
        double incomeCollectedTimes;
        public double IncomeIdle { get; set; }

        public override double EarningPerSecond
        {
            get
            {
                double res = 0;
                foreach (DataSlotFarm item in Items)
                {
                    // Slots without plant data are skipped; non-automated slots contribute 0
                    // anyway.
                    if (item.DataPlant != null)
                        res += item.IncomePerSecond;
                }
                return res;
            }
        }

        public void MultiplyCurrentIncomeTemporarily(double coeff)
        {
            DataSlotFarm item = null;
            for (int i = 0; i < Items.Count; i++)
            {
                item = (DataSlotFarm)Items[i];
                if (item.IsFilled)
                {
                    item.MultiplyCurrentIncomeTemporarily(coeff);
                }
            }
        }

        public void TimeWarpIncome(long seconds)
        {
            DataSlotFarm item = null;
            for (int i = 0; i < Items.Count; i++)
            {
                item = (DataSlotFarm)Items[i];
                if (item.IsFilled)
                {
                    // Each filled slot gets seconds of its per-second rate as extra profit, which
                    // is 0 for non-automated slots.
                    item.AddAdditionalProfit(item.IncomePerSecond * seconds);
                }
            }
        }

        public void DailyDoubleIncome()
        {
            DataSlotFarm item = null;
            for (int i = 0; i < Items.Count; i++)
            {
                item = (DataSlotFarm)Items[i];
                if (item.IsFilled)
                {
                    // Calling with no argument doubles each slot's ready income.
                    item.AddAdditionalProfit();
                }
            }
        }

        public bool CollectIdleIncome(IPayer payer, IdleIncomeCollectType type)
        {
            switch (type)
            {
                case IdleIncomeCollectType.Normal:
                    // A plain claim grants the stored idle income once and reports success.
                    GetIdleIncome(1);                   
                    return true;
                case IdleIncomeCollectType.Ads:
                    // Returns Pay's result; the doubled grant is made in OnPay when it reports
                    // success.
                    if (Reference.OffLineEarningAdsPrice.Pay(payer, OnPay, 1))
                        return true;                   
                    break;
            }
            // Other claim types, or a Pay that returns false, give false.
            return false;
        }

        void OnPay(bool result)
        {
            if (result)
            {
                GetIdleIncome(2);
            }
        }

        protected override ReferenceType ReferenceType
        {
            get { return CyreLor.ReferenceType.Slots; }
        }

        public ReferenceSlotsFarm Reference
        {
            get { return (ReferenceSlotsFarm)base.Reference; }
        }

        public string Description { get => ""; set => value = ""; }


        protected override void Init()
        {
            base.Init();
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataSlotFarm(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // The id is the item count at creation, 0 for the first slot.
            return new DataSlotFarm(Items.Count.ToString(), reference);
        }

        protected override void Extract(Dictionary<string, object> fullData)
        {
            base.Extract(fullData);

            IncomeIdle = fullData.Extract<double>("idleIncome");
            incomeCollectedTimes = fullData.Extract<double>("incomeCollectedTimes");

        }

        public double GetIdleIncome()
        {
            // Adds each slot's income since its last collection to IncomeIdle, on top of any
            // amount not yet claimed.
            foreach (DataSlotFarm slot in Items)
            {
                IncomeIdle += slot.GetReadyIncome();
            }
            Send();
            return IncomeIdle;
        }

        private double GetIdleIncome(long coeff)
        {
            // Nothing is granted when no idle income is stored.
            if (IncomeIdle == 0) return 0;

            // Gold receives IncomeIdle times coeff (1 for plain, 2 after ads), and then the store
            // is emptied.
            ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.gold").Increment(IncomeIdle * coeff);
            IncomeIdle = 0;
            Send();
            return IncomeIdle;
        }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["idleIncome"] = IncomeIdle;
            dictionary["incomeCollectedTimes"] = incomeCollectedTimes;

            return dictionary;
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.IncomeCollected:
                    {
                        var slot = parameters.Get<ItemSlot>(0);
                        incomeCollectedTimes += 0.5d;
                        // Example: after 20 collections the counter is 10, so a roll below 10
                        // spawns experience. At 200 collections the modulo wraps the chance back
                        // to 0.
                        var uniformIncomeCollectedTimes = (int)incomeCollectedTimes % 100;

                        if (ExtensionMethods.GetRnd(100, false) < uniformIncomeCollectedTimes)
                        {
                            incomeCollectedTimes = 0;
                            slot.SpawnExp();
                        }
                    }
                    break;
                case Message.NextSeason:
                    // A new season resets every slot to empty.
                    Clear();
                    break;
            }
        }

        void Clear()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ((DataSlotFarm)Items[i]).Clear();
            }
        }
    }
}
