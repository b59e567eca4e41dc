/*
 * Collection of farm loot boxes that also keeps three counters, owned, bought and total, and saves
 * them alongside its items. The price of the next bought box triples with each non-golden
 * purchase. Init copies that price into the single loot-box action's price. AddLootBoxes and
 * OneBought change the counters and call Send after each change.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.FARM
{
    [System.Serializable]
    public class DataLootBoxesFarm : DataLootBoxes
    {
        private long owned;
        private long bought;
        private long total;

        public long Owned { get { return owned; } }
        public long Bought { get { return bought; } }
        public long Total { get { return total; } }

        public double CurrentPrice
        {
            // Example: StartPrice 100 with bought 2 gives 100 × 3² = 900.
            get { return Reference.StartPrice * System.Math.Pow(3, bought); }
        }

        protected override ReferenceType ReferenceType
        {
            get { return ReferenceType.LootBox; }
        }

        public ReferenceLootBoxesFarm Reference
        {
            get { return (ReferenceLootBoxesFarm)base.Reference; }
        }
        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataLootBoxFarm(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataLootBoxFarm(Items.Count.ToString(), reference);
        }

        protected override void Extract(Dictionary<string, object> fullData)
        {
            owned = fullData.Extract<long>("owned");
            bought = fullData.Extract<long>("bought");
            total = fullData.Extract<long>("total");

            base.Extract(fullData);
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["owned"] = owned;
            data["bought"] = bought;
            data["total"] = total;
            return data;
        }

        protected override void Init()
        {
            base.Init();
            // Sets the single loot-box action's price amount to CurrentPrice. This assignment sits
            // in Init, so later purchases that raise bought do not rewrite it here.
            ExtensionsBase.GetData<DataAction>(ReferenceType.Actions, "actions.lootBox.single").Reference.Price.Amount = ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox).CurrentPrice;
        }

        public void OneBought(bool golden = false)
        {
            // Golden purchases count toward total but not toward bought, so they leave
            // CurrentPrice unchanged.
            if (!golden) bought++;
            total++;
            Send();
        }

        public void AddLootBoxes(long count)
        {
            // count may be negative (Buy passes -1), which lowers owned and total together.
            owned += count;
            total += count;
            Send();
        }
    }
}
