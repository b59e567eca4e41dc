/*
 * Wraps a single shop offer (a bonus grade, an action, a time warp or a store purchase) behind
 * IShopItemData, so the shop can show and buy all of them the same way. Each constructor sets
 * exactly one of Bonus, Action, TimeWarp or Purchase, which the Is flags test, along with the
 * reference that supplies the icon and name, and the price. Buy routes by kind: store purchases go
 * to DataPurchase, unconfirmed gem offers open a confirmation page, and the rest are paid for and
 * then delivered. JustGotMoney compares current affordability with the value kept from its
 * previous read.
 */
using System.Collections.Generic;

namespace CyreLor.FARM
{
    /// <summary>
    /// One offer of the shop: a grade of a bonus, an action, a time warp or a purchase for money.
    /// </summary>
    public interface IShopItemData
    {
        string ID { get; }
        string Icon { get; }
        string Name { get; }
        IPrice Price { get; }
        string ResourceID { get; }
        bool IsBonus { get; }
        bool IsAction { get; }
        bool IsTimeWarp { get; }
        bool IsPurchase { get; }
        DataBonusFarm Bonus { get; }
        ReferenceBonusGrade Grade { get; }
        DataPlant Plant { get; }
        DataAction Action { get; }
        DataTimeWarp TimeWarp { get; }
        DataPurchase Purchase { get; }
        DataResource Resource { get; }
        bool EnoughMoney { get; }
        bool JustGotMoney { get; }
        void Buy(IPayer payer, bool confirmed);
    }

    public class ShopItemData : IShopItemData
    {
        private readonly ReferenceBase reference;
        /// <summary>
        /// Holds affordability as of the last read of JustGotMoney, first taken in the constructor.
        /// The purchase constructor never sets it, so it starts false there.
        /// </summary>
        private bool hadMoney;

        public DataBonusFarm Bonus { get; private set; }
        public ReferenceBonusGrade Grade { get; private set; }
        public DataAction Action { get; private set; }
        public DataTimeWarp TimeWarp { get; private set; }
        public DataPurchase Purchase { get; private set; }
        public IPrice Price { get; private set; }

        public ShopItemData(DataBonusFarm bonus, ReferenceBonusGrade grade)
        {
            Bonus = bonus;
            Grade = grade;
            reference = bonus.Reference;
            // A null grade leaves Price null, so the offer is never affordable and Buy stops
            // before paying.
            Price = grade?.Price;
            hadMoney = EnoughMoney;
        }

        public ShopItemData(DataAction action)
        {
            Action = action;
            reference = action.Reference;
            Price = action.Reference.Price;
            hadMoney = EnoughMoney;
        }

        public ShopItemData(DataTimeWarp timeWarp)
        {
            TimeWarp = timeWarp;
            reference = timeWarp.Reference;
            Price = timeWarp.Reference.Price;
            hadMoney = EnoughMoney;
        }

        public ShopItemData(DataPurchase purchase)
        {
            Purchase = purchase;
            reference = purchase.Reference;
            Price = purchase.Reference.Price;
        }

        public bool IsBonus => Bonus != null;
        public bool IsAction => Action != null;
        public bool IsTimeWarp => TimeWarp != null;
        public bool IsPurchase => Purchase != null;

        /// <summary>
        /// Bonus offers use the grade's id, so each grade of one bonus is a separate offer. Other
        /// offers use the reference's id.
        /// </summary>
        public string ID => IsBonus ? Grade?.Id : reference.Id;
        public string Icon => reference.Icon;
        public string Name => reference.Name;
        public string ResourceID => Price?.ResourceId;

        public DataResource Resource => ReferenceType.Resources.GetData<DataResource>(ResourceID);

        /// <summary>
        /// The plant of the slot a slot bonus acts on.
        /// </summary>
        public DataPlant Plant => IsBonus && Bonus.Reference.SlotAttachment ? ReferenceType.Slots.GetData<DataSlotFarm>($"slot.{Bonus.Reference.SlotGroup}")?.DataPlant : null;

        /// <summary>
        /// Checks one unit of the price against the current profile. An offer with no price counts
        /// as unaffordable.
        /// </summary>
        public bool EnoughMoney => Price != null && Price.Check(ExtensionsBase.Profile, 1);

        /// <summary>
        /// True once, when the offer has become affordable since the last look.
        /// </summary>
        public bool JustGotMoney
        {
            get
            {
                bool enough = EnoughMoney;
                // Each read updates hadMoney, so two reads in a row never both return true. If
                // affordability goes from false to true, the next read gives true and any read
                // after it gives false.
                bool result = enough && !hadMoney;
                hadMoney = enough;
                return result;
            }
        }

        /// <summary>
        /// From the shop, an offer in gems asks for confirmation first; a confirmed one is paid and
        /// delivered. Purchases for money go through the store.
        /// </summary>
        public void Buy(IPayer payer, bool confirmed)
        {
            if (IsPurchase)
            {
                // Store purchases skip both the confirmation and the price check, and their
                // outcome is left to the store.
                Purchase.Buy(payer, false, null);
                return;
            }
            if (!confirmed && ResourceID == "resources.gems")
            {
                // An unconfirmed gem offer only requests the PurchaseConfirm page, passing this
                // item and Page.Shop. Nothing is paid until Buy is called again with confirmed
                // true.
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.PurchaseConfirm, this, Page.Shop);
                return;
            }
            // Delivery happens only after Pay succeeds for one unit.
            if (Price == null || !Price.Pay(payer, null, 1))
            {
                return;
            }
            if (IsBonus)
            {
                // The bonus is set straight to the offered grade's level rather than stepped up by
                // one, and Send follows the change.
                Bonus.Grade = Grade.Level;
                Bonus.Send();
            }
            else if (IsAction)
            {
                Action.Reward(Price, payer);
            }
            else if (IsTimeWarp)
            {
                TimeWarp.Reward(Price, payer);
            }
        }
    }
}
