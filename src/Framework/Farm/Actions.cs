/*
 * Reference types for purchasable actions, loot boxes and time warps, and the profile data that
 * goes with them. Each Reference class reads its fields from a dictionary of the reference data
 * and builds prices and rewards through References.Create. Each Data class wraps one reference for
 * the player's profile and adds its own saved state to the dictionary that the base Serialize
 * returns. DataActions makes DataAction items, whose Reward hands the action's reward to the
 * payer. DataTimeWarp keeps how many times the warp was taken under the "count" key.
 */
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Something the player buys once at a time: a price and what it gives.
    /// </summary>
    public class ReferenceAction : ReferenceBase
    {
        public IPrice Price { get; private set; }
        public ReferenceRewardUniversal Reward { get; private set; }

        public ReferenceAction(Dictionary<string, object> data) : base(data)
        {
            // The price and the reward are separate nested dictionaries, each turned into an
            // object by References.Create. Each cast throws if that call builds an object of some
            // other type.
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
            Reward = (ReferenceRewardUniversal)References.Create(data.Extract<Dictionary<string, object>>("reward"));
        }
    }

    public class DataActions : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Actions;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataAction(dictionary);
        /// <summary>
        /// A new item's id is the number of items already in the collection when it is created, so
        /// the first gets "0" and the third gets "2".
        /// </summary>
        protected override Data Create(IReference reference) => new DataAction(Items.Count.ToString(), reference);
    }

    public class DataAction : Data
    {
        public new ReferenceAction Reference => (ReferenceAction)base.Reference;

        public DataAction(string id, IReference reference) : base(id, reference)
        {
        }

        public DataAction(Dictionary<string, object> data) : base(data)
        {
        }

        /// <summary>
        /// Gives the action's reward, count times.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer, long count = 1)
        {
            // The price argument is not used here. The null check stops the loop at once when the
            // action has no reward, and a count of 0 or less gives nothing, yet the method still
            // returns true.
            for (long i = 0; i < count && Reference.Reward != null; i++)
            {
                Reference.Reward.Do(payer);
            }
            return true;
        }
    }

    public class ReferenceLootBoxesFarm : ReferenceCollection
    {
        public double StartPrice { get; private set; }

        public ReferenceLootBoxesFarm(Dictionary<string, object> data) : base(data)
        {
            StartPrice = data.Extract<double>("startPrice");
        }
    }

    /// <summary>
    /// A loot box: weighted rewards, each the id of what it gives.
    /// </summary>
    public class ReferenceLootBox : ReferenceBase
    {
        public ReferenceCollection Rewards { get; private set; }

        public ReferenceLootBox(Dictionary<string, object> data) : base(data)
        {
            // The rewards list is read as its own ReferenceCollection, so its entries are found by
            // id the same way as other references.
            Rewards = new ReferenceCollection(data.Extract<List<object>>("rewards"));
        }
    }

    public class DataLootBoxes : DataCollection
    {
    }

    public class DataLootBox : Data
    {
        public new ReferenceLootBox Reference => (ReferenceLootBox)base.Reference;

        public DataLootBox(string id, IReference reference) : base(id, reference)
        {
        }

        public DataLootBox(Dictionary<string, object> data) : base(data)
        {
        }
    }

    /// <summary>
    /// A time warp: a price and the seconds of income it gives at once.
    /// </summary>
    public class ReferenceTimeWarp : ReferenceBase
    {
        public IPrice Price { get; private set; }
        public IReference Reward { get; private set; }

        public ReferenceTimeWarp(Dictionary<string, object> data) : base(data)
        {
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
            // Unlike the action's reward, this one is kept as a plain IReference with no cast, so
            // any type References.Create builds is accepted.
            Reward = References.Create(data.Extract<Dictionary<string, object>>("reward"));
        }
    }

    public class ReferenceTimeWarps : ReferenceCollection
    {
        public ReferenceTimeWarps(Dictionary<string, object> data) : base(data)
        {
        }
    }

    public class DataTimeWarp : Data
    {
        /// <summary>
        /// How many times the warp was taken.
        /// </summary>
        public long Count { get; set; }

        public new ReferenceTimeWarp Reference => (ReferenceTimeWarp)base.Reference;

        public DataTimeWarp(string id, IReference reference) : base(id, reference)
        {
        }

        public DataTimeWarp(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            // The base reads its own fields first. A save without "count" reads as 0 through
            // Extract.
            base.Deserealize(data);
            Count = data.Extract<long>("count");
        }

        public override Dictionary<string, object> Serialize()
        {
            // The count is added to the base dictionary, so Deserealize above reads it back from
            // the same save.
            var data = base.Serialize();
            data["count"] = Count;
            return data;
        }
    }
}
