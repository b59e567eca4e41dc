/*
 * Farm time warp. Rewarding it gives every filled slot extra profit worth the reward's seconds of
 * per-second income, and counts the use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.FARM
{
    public class DataTimeWarpFarm : DataTimeWarp, ISubscriber
    {
        public ReferenceTimeWarp Reference
        {
            get { return base.Reference; }
        }

        public string Description { get => ""; set => value = ""; }

        public DataTimeWarpFarm(string id, IReference reference) : base(id, reference)
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        public DataTimeWarpFarm(Dictionary<string, object> data) : base(data)
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
        

            return data;
        }

        public void Reaction(Message message, params object[] parameters)
        {           
        }

        public override bool Reward(IPrice price, IPayer payer, long count = 1)
        {
            // The reward is read as an earning reward for its Seconds, which the slot collection
            // spreads over filled slots.
            ExtensionsBase.GetDatas<DataSlotsFarm>(ReferenceType.Slots).TimeWarpIncome(((ReferenceRewardEarning)Reference.Reward).Seconds);

            // Count tracks how many warps have been granted.
            this.Count++;
            return true;
        }
    }



}
