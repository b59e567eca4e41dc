/*
 * Farm loot box item. Opening one draws a reward whose ResourceId names another loot box, draws
 * again from that box's rewards, and sends an OpenBox message to the UI with the resulting plant.
 * Granting boxes as a reward raises the counters held on the DataLootBoxesFarm collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.FARM
{
    [SerializeField]
    public class DataLootBoxFarm : DataLootBox
    {
        [SerializeField]
        private int count;
        public int Count { get { return count; } }

        public ReferenceLootBox Reference
        {
            get { return base.Reference; }
        }

        public DataLootBoxFarm(string id, IReference reference) : base(id, reference) {}
        public DataLootBoxFarm(Dictionary<string, object> data) : base(data) {}

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
        }

        public override Dictionary<string, object> Serialize()
        {
            return base.Serialize();
        }

        public override bool Buy(IPayer payer, bool ads, System.Action<bool> callback)
        {
            // Opening a common box spends one from the shared counters. AddLootBoxes applies -1 to
            // both owned and total.
            if (ReferenceId == "lootBox.common")
            {
                ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox).AddLootBoxes(-1);
            }

            // There are two draws. The first result's ResourceId is used as a loot box id, and the
            // second result's ResourceId is used as a plant id.
            ReferenceRewardWeight item = Reference.Rewards.GetOne();
            item = ExtensionsBase.GetData<DataLootBoxFarm>(ReferenceType.LootBox, item.ResourceId).Reference.Rewards.GetOne();
            DataPlant plant = ExtensionsBase.GetData<DataPlant>(ReferenceType.Plants, item.ResourceId);
            ExtensionsBase.Event(StaticType.UI, Message.OpenBox, plant);
            return true;
        }

        public override bool Reward(IPrice price, IPayer payer, long count = 1)
        {
            // Adds count to both owned and total on the collection, then reports success.
            ExtensionsBase.GetDatas<DataLootBoxesFarm>(ReferenceType.LootBox).AddLootBoxes(count);
            return true;
        }
    }
}
