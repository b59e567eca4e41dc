/*
 * Reward tracks, store purchases and hero skins, each as a reference type read from configuration
 * paired with a data type that holds the player's state. DataRewardsCounter runs a per-frame
 * coroutine that posts DailyNotification to the UI when a track's timer runs out.
 * DataRewardCounter.Get hands out a track's rewards in a cycle and saves its position.
 * DataPurchases registers product prices with Store on Init and, on RestoreTransactions, delivers
 * every product the store reports. DataPurchase delivers its reward once the store confirms
 * payment, and DataUnitHero counts as available when it has no product or its product is bought.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Services;

namespace CyreLor
{
    /// <summary>
    /// A track of rewards claimed one at a time, each once its timer has run out.
    /// </summary>
    public class ReferenceRewardCounter : ReferenceBase
    {
        public RequirementTimeResource Requirement { get; private set; }
        public ReferenceCollection Rewards { get; private set; }

        public ReferenceRewardCounter(Dictionary<string, object> data) : base(data)
        {
            // The requirement must be a RequirementTimeResource. Every item in Rewards must be a
            // ReferenceRewardUniversal, since Get casts each one to that type.
            Requirement = (RequirementTimeResource)References.Create(data.Extract<Dictionary<string, object>>("requirement"));
            Rewards = new ReferenceCollection(data.Extract<List<object>>("rewards"));
        }
    }

    /// <summary>
    /// The reward tracks; each tells the UI once when its timer has run out.
    /// </summary>
    public class DataRewardsCounter : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.RewardsCounter;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataRewardCounter(dictionary);
        /// <summary>
        /// A new entry gets its position in the collection as its id: the first one created is "0",
        /// the next "1".
        /// </summary>
        protected override Data Create(IReference reference) => new DataRewardCounter(Items.Count.ToString(), reference);

        protected override void Init()
        {
            base.Init();
            // The watcher starts only if a coroutine service is registered. Without one, Init
            // still finishes but no notifications are ever sent.
            StaticType.Coroutines.Instance<ICoroutines>()?.StartStaticCoroutine(this, WatchTimers());
        }

        private IEnumerator WatchTimers()
        {
            // The set holds the tracks already announced. Add returns true only for a track not
            // yet in it, so each expiry is reported once; a track whose timer is running again
            // (Left > 0) is removed, so its next expiry is reported anew.
            var due = new HashSet<DataRewardCounter>();
            while (true)
            {
                // Waits one frame before each pass, including the first, so checks begin the frame
                // after Init.
                yield return null;
                foreach (DataRewardCounter counter in Items)
                {
                    if (counter.Reference.Requirement.Left > 0)
                    {
                        due.Remove(counter);
                    }
                    else if (due.Add(counter))
                    {
                        StaticType.UI.Reaction(Message.DailyNotification, counter);
                    }
                }
            }
        }
    }

    public class DataRewardCounter : Data
    {
        /// <summary>
        /// How many rewards of the track were claimed since it last began.
        /// </summary>
        public int Counter { get; private set; }

        public new ReferenceRewardCounter Reference => (ReferenceRewardCounter)base.Reference;

        public DataRewardCounter(string id, IReference reference) : base(id, reference)
        {
        }

        public DataRewardCounter(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Counter = data.Extract<int>("counter");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["counter"] = (long)Counter;
            return data;
        }

        /// <summary>
        /// The next reward of the track; the track moves on and begins again after its last.
        /// </summary>
        public ReferenceRewardUniversal Get()
        {
            // Example with three rewards: Counter 2 gives the reward at index 2 and Counter wraps
            // to 0, so the next call gives index 0. The modulo on the read also keeps a saved
            // Counter above the count within range. An empty list throws DivideByZeroException.
            var reward = (ReferenceRewardUniversal)Reference.Rewards.Items[Counter % Reference.Rewards.Items.Count];
            Counter = (Counter + 1) % Reference.Rewards.Items.Count;
            // Send is called after Counter has moved on, so it sees the new position.
            Send();
            return reward;
        }
    }

    /// <summary>
    /// A product sold for money through the store.
    /// </summary>
    public class ReferencePurchase : ReferenceBase
    {
        public string ProductId { get; private set; }
        public IPrice Price { get; private set; }
        public ReferenceRewardUniversal Reward { get; private set; }

        public ReferencePurchase(Dictionary<string, object> data) : base(data)
        {
            ProductId = data.Extract<string>("productId");
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
            Reward = (ReferenceRewardUniversal)References.Create(data.Extract<Dictionary<string, object>>("reward"));
        }
    }

    /// <summary>
    /// The products; restoring asks the store for those already bought.
    /// </summary>
    public class DataPurchases : DataCollection, ISubscriber
    {
        public string Description { get; set; }

        protected override ReferenceType ReferenceType => ReferenceType.Purchases;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataPurchase(dictionary);
        protected override Data Create(IReference reference) => new DataPurchase(Items.Count.ToString(), reference);

        protected override void Init()
        {
            base.Init();
            // Maps each product id to its price amount as a decimal for Store.Initialize. If two
            // purchases share an id, the later amount wins.
            var prices = new Dictionary<string, decimal>();
            foreach (DataPurchase purchase in Items)
            {
                prices[purchase.Reference.ProductId] = (decimal)purchase.Reference.Price.Amount;
            }
            Store.Initialize(prices);
            // The UI subscription comes after the store is initialized. Of the UI messages, only
            // RestoreTransactions is handled.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message != Message.RestoreTransactions)
            {
                return;
            }
            // Store.Restore answers through the callback with the bought product ids. Each
            // matching purchase is delivered to the current profile, which sets Bought and runs
            // its reward.
            Store.Restore(products =>
            {
                foreach (DataPurchase purchase in Items)
                {
                    if (products.Contains(purchase.Reference.ProductId))
                    {
                        purchase.Deliver(ExtensionsBase.Profile);
                    }
                }
            });
        }
    }

    public class DataPurchase : Data
    {
        /// <summary>
        /// Whether the store has answered that the product is paid.
        /// </summary>
        public bool Bought { get; private set; }

        public new ReferencePurchase Reference => (ReferencePurchase)base.Reference;

        public DataPurchase(string id, IReference reference) : base(id, reference)
        {
        }

        public DataPurchase(Dictionary<string, object> data) : base(data)
        {
        }

        /// <summary>
        /// The price text comes from the store for this product id, not from the configured Price.
        /// </summary>
        public string FullPrice => Store.GetPriceString(Reference.ProductId);

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Bought = data.Extract<bool>("bought");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["bought"] = Bought;
            return data;
        }

        /// <summary>
        /// Buys through the store; the reward comes only when the store answers paid.
        /// </summary>
        public override bool Buy(IPayer payer, bool ads, Action<bool> callback)
        {
            // Returns true at once; the outcome comes later through the store callback. On success
            // Deliver runs before the caller's callback, so that callback already sees Bought set.
            Store.Purchase(Reference.ProductId, paid =>
            {
                if (paid)
                {
                    Deliver(payer);
                }
                callback?.Invoke(paid);
            });
            return true;
        }

        internal void Deliver(IPayer payer)
        {
            // Bought is set before the reward runs, and Send comes last, after both changes.
            Bought = true;
            Reference.Reward?.Do(payer);
            Send();
        }
    }

    /// <summary>
    /// A hero skin: its icon and the product that unlocks it, if any.
    /// </summary>
    public class ReferenceUnitHero : ReferenceBase
    {
        public string PurchaseId { get; private set; }

        public ReferenceUnitHero(Dictionary<string, object> data) : base(data)
        {
            PurchaseId = data.Extract<string>("purchaseId");
        }
    }

    public class DataUnitHero : Data
    {
        /// <summary>
        /// Whether this is the skin in use.
        /// </summary>
        public bool Current { get; set; }

        public new ReferenceUnitHero Reference => (ReferenceUnitHero)base.Reference;

        public DataUnitHero(string id, IReference reference) : base(id, reference)
        {
        }

        public DataUnitHero(Dictionary<string, object> data) : base(data)
        {
        }

        /// <summary>
        /// Looked up by PurchaseId on every access. An id that matches no purchase gives null,
        /// which Available treats as a free skin.
        /// </summary>
        public DataPurchase DataPurchase => ReferenceType.Purchases.GetData<DataPurchase>(Reference.PurchaseId);

        /// <summary>
        /// Free skins are always available, the others once their product is bought.
        /// </summary>
        public bool Available(IPayer payer)
        {
            return DataPurchase == null || DataPurchase.Bought;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Current = data.Extract<bool>("current");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["current"] = Current;
            return data;
        }
    }
}
