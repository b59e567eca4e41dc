using System;
using System.Collections.Generic;
using Services;

namespace CyreLor
{
    /// <summary>
    /// What something costs, and the paying of it.
    /// </summary>
    public interface IPrice
    {
        string ResourceId { get; }
        string Icon { get; }
        double Amount { get; set; }
        double GetAmount(IPayer payer, long count = 1);
        bool Check(IPayer payer, long count = 1);
        bool Pay(IPayer payer, Action<bool> callback, long count = 1);
        long GetMaximumCount(IPayer payer);
    }

    /// <summary>
    /// A price in some resource. Where its owning item's prices grow (PriceDependenceValue), each
    /// unit costs Multiplier times the one before; a DiscountId names a percentage (section
    /// Discounts) taken off.
    /// </summary>
    public class ReferencePrice : ReferenceBase, IPrice
    {
        public ReferenceType ResourceType { get; set; }
        public string ResourceId { get; set; }
        public double Amount { get; set; }
        public double Multiplier { get; set; } = 1;
        public string DiscountId { get; set; }

        /// <summary>
        /// The data item whose growth the price follows, if any.
        /// </summary>
        public Data Owner { get; set; }

        protected ReferencePrice(long type) : base(new Dictionary<string, object> { { "type", type } })
        {
        }

        public ReferencePrice(Dictionary<string, object> data) : base(data)
        {
            ResourceType = data.Extract<string>("resourceType").ToEnum(ReferenceType.Resources);
            ResourceId = data.Extract<string>("resourceId");
            Amount = data.Extract<double>("amount");
            Multiplier = data.ContainsKey("multiplier") ? data.Extract<double>("multiplier") : 1;
            DiscountId = data.Extract<string>("discountId");
        }

        public new string Icon
        {
            get { return (References.Find(ResourceId) as ReferenceBase)?.Icon ?? base.Icon; }
        }

        public virtual double GetAmount(IPayer payer, long count = 1)
        {
            double first = Amount * Math.Pow(Multiplier, Owner?.PriceDependenceValue ?? 0);
            double total = Multiplier == 1 ? first * count : first * (Math.Pow(Multiplier, count) - 1) / (Multiplier - 1);
            return total * (1 - Discount / 100);
        }

        private double Discount
        {
            get { return (References.Find(DiscountId) as ReferenceValue)?.Number ?? 0; }
        }

        public virtual bool Check(IPayer payer, long count = 1)
        {
            return false;
        }

        public virtual bool Pay(IPayer payer, Action<bool> callback, long count = 1)
        {
            callback?.Invoke(false);
            return false;
        }

        public virtual long GetMaximumCount(IPayer payer)
        {
            return 0;
        }

        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "type", Type },
                { "resourceType", ResourceType.ToString() },
                { "resourceId", ResourceId },
                { "amount", Amount },
                { "multiplier", Multiplier },
                { "discountId", DiscountId }
            };
        }
    }

    /// <summary>
    /// A price paid from one of the payer's resources.
    /// </summary>
    public class ReferencePriceResource : ReferencePrice
    {
        public ReferencePriceResource() : base(115)
        {
        }

        public ReferencePriceResource(Dictionary<string, object> data) : base(data)
        {
        }

        private DataResource Resource(IPayer payer)
        {
            return (payer as ProfileBase)?.GetDatas<DataCollection>(ResourceType)?.GetItem<DataResource>(ResourceId);
        }

        public override bool Check(IPayer payer, long count = 1)
        {
            DataResource resource = Resource(payer);
            return resource != null && resource.Value >= GetAmount(payer, count);
        }

        /// <summary>
        /// Takes the amount from the resource, then tells the callback; nothing is taken when the
        /// resource is short.
        /// </summary>
        public override bool Pay(IPayer payer, Action<bool> callback, long count = 1)
        {
            if (!Check(payer, count))
            {
                return base.Pay(payer, callback, count);
            }
            Resource(payer).Increment(-GetAmount(payer, count));
            callback?.Invoke(true);
            return true;
        }

        /// <summary>
        /// How many units the resource can pay for at once.
        /// </summary>
        public override long GetMaximumCount(IPayer payer)
        {
            DataResource resource = Resource(payer);
            double first = GetAmount(payer, 1);
            if (resource == null || first <= 0)
            {
                return 0;
            }
            long count = (long)(Multiplier == 1 ? resource.Value / first : Math.Log(1 + resource.Value / first * (Multiplier - 1)) / Math.Log(Multiplier));
            while (count > 0 && !Check(payer, count))
            {
                count--;
            }
            return count;
        }
    }

    /// <summary>
    /// A price paid by watching an ad.
    /// </summary>
    public class ReferencePriceAds : ReferencePrice
    {
        public ReferencePriceAds(Dictionary<string, object> data) : base(data)
        {
        }

        public override bool Check(IPayer payer, long count = 1)
        {
            return AdNetwork.IsReady;
        }

        /// <summary>
        /// Shows an ad and answers through the callback; false when no ad can be shown.
        /// </summary>
        public override bool Pay(IPayer payer, Action<bool> callback, long count = 1)
        {
            if (!AdNetwork.IsReady)
            {
                return base.Pay(payer, callback, count);
            }
            AdNetwork.Show(watched => callback?.Invoke(watched));
            return true;
        }

        public override long GetMaximumCount(IPayer payer)
        {
            return AdNetwork.IsReady ? 1 : 0;
        }
    }
}
