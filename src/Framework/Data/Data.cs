using System;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Something that pays prices: the player's profile.
    /// </summary>
    public interface IPayer
    {
    }

    /// <summary>
    /// One item of the player's data: its id, the reference that describes it, and its saved
    /// state.
    /// </summary>
    public class Data
    {
        public string Id { get; private set; }

        public string ReferenceId { get; private set; }

        public IReference Reference { get; private set; }

        /// <summary>
        /// Raised by Send. A field, so that holders may also read and assign it.
        /// </summary>
        public Action OnChangedItem;

        /// <summary>
        /// The collection that holds this item; its Send follows the item's.
        /// </summary>
        internal DataCollection Owner { get; set; }

        protected Data()
        {
        }

        public Data(string id, IReference reference)
        {
            Id = id;
            SetReference(reference);
        }

        public Data(Dictionary<string, object> data)
        {
            Deserealize(data);
        }

        private void SetReference(IReference reference)
        {
            Reference = reference;
            ReferenceId = reference?.Id;
            (reference as ReferenceBase)?.Attach(this);
        }

        /// <summary>
        /// How far this item's prices have grown; 0 where they don't grow.
        /// </summary>
        public virtual long PriceDependenceValue
        {
            get { return 0; }
        }

        public virtual void Deserealize(Dictionary<string, object> data)
        {
            Id = data.Extract<string>("id");
            SetReference(References.Find(data.Extract<string>("referenceId")));
        }

        public virtual Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "id", Id },
                { "referenceId", ReferenceId }
            };
        }

        /// <summary>
        /// Tells the item's listeners and its collection that it changed.
        /// </summary>
        public virtual void Send()
        {
            OnChangedItem?.Invoke();
            Owner?.Send();
        }

        /// <summary>
        /// Buys this item with its reference's price; the callback gets whether it was paid.
        /// </summary>
        public virtual bool Buy(IPayer payer, bool ads, Action<bool> callback)
        {
            return false;
        }

        /// <summary>
        /// Gives this item to the payer, count times.
        /// </summary>
        public virtual bool Reward(IPrice price, IPayer payer, long count = 1)
        {
            return false;
        }
    }
}
