using System.Collections.Generic;
using CyreLor.INC;

namespace CyreLor
{
    /// <summary>
    /// A reward of some amount of one item of the profile: a resource, a bonus, an action, a time
    /// warp or a loot box.
    /// </summary>
    public class ReferenceRewardUniversal : ReferenceBase
    {
        public ReferenceType ResourceType { get; private set; }
        public string ResourceId { get; private set; }
        public double Amount { get; set; }
        public RRUType RewardType { get; private set; }

        public ReferenceRewardUniversal(Dictionary<string, object> data) : base(data)
        {
            ResourceType = data.Extract<string>("resourceType").ToEnum(ReferenceType.Resources);
            ResourceId = data.Extract<string>("resourceId");
            Amount = data.Extract<double>("amount");
            RewardType = data.Extract<string>("rewardType").ToEnum(RRUType.Addition);
        }

        public new string Icon
        {
            get { return base.Icon != "" ? base.Icon : (References.Find(ResourceId) as ReferenceBase)?.Icon ?? ""; }
        }

        public double GetAmount(IPayer payer)
        {
            return Amount;
        }

        /// <summary>
        /// Gives the reward to the payer.
        /// </summary>
        public bool Do(IPayer payer)
        {
            Data data = (payer as ProfileBase)?.GetDatas<DataCollection>(ResourceType)?.GetItem<Data>(ResourceId);
            if (data is DataResource resource)
            {
                resource.Increment(Amount);
                return true;
            }
            return data != null && data.Reward(null, payer, (long)Amount);
        }
    }

    public class ReferenceRewardsUniversal : ReferenceCollection
    {
        public ReferenceRewardsUniversal(Dictionary<string, object> data) : base(data)
        {
        }
    }

    /// <summary>
    /// A reward of the income of some seconds.
    /// </summary>
    public class ReferenceRewardEarning : ReferenceRewardUniversal
    {
        public int Seconds { get; private set; }

        public ReferenceRewardEarning(Dictionary<string, object> data) : base(data)
        {
            Seconds = (int)data.Extract<long>("seconds");
        }
    }

    /// <summary>
    /// One of the weighted outcomes of a pick (ReferenceCollection.GetOne).
    /// </summary>
    public class ReferenceRewardWeight : ReferenceBase
    {
        public string ResourceId { get; private set; }
        public long Weight { get; private set; }

        public ReferenceRewardWeight(Dictionary<string, object> data) : base(data)
        {
            ResourceId = data.Extract<string>("resourceId");
            Weight = data.Extract<long>("weight");
        }
    }

    /// <summary>
    /// A timer: Period seconds from the stamp kept in a resource. Left is what remains of it,
    /// below zero once it has run out; Update stamps now.
    /// </summary>
    public class RequirementTimeResource : ReferenceBase
    {
        public string ResourceId { get; private set; }
        public double Period { get; private set; }

        public RequirementTimeResource(Dictionary<string, object> data) : base(data)
        {
            ResourceId = data.Extract<string>("resourceId");
            Period = data.Extract<double>("period");
        }

        private DataResource Stamp
        {
            get { return ReferenceType.Resources.GetData<DataResource>(ResourceId); }
        }

        public double Left
        {
            get { return Period - (ExtensionMethods.CurrentTime() - Stamp.Value); }
        }

        public void Update(IPayer payer = null)
        {
            Stamp.Set(ExtensionMethods.CurrentTime());
        }
    }
}
