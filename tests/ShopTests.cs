/*
 * Drives the farm shop through the scene by tapping buttons and reading texts, then checks offers
 * by pulling each shop item's data field with FarmHost.Scene.Get. Item builds the path of the
 * index-th cloned item in a tab and Offer resolves that path to its data, so both need the shop
 * window to be opened first. The tests cover the quick list in tab 4, tab switching, a bonus
 * purchase, confirmation for a gems offer, a refused money purchase, an unaffordable offer and the
 * notification sound.
 */
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI.FARM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FarmTests
{
    public class ShopTests : FarmTest
    {
        /// <summary>
        /// Cloned items share one name, so the bracketed index selects one of them in child order.
        /// </summary>
        private static string Item(int tab, int index) => $"WindowShopFarm/tab{tab}/ItemShop(Clone)[{index}]";

        /// <summary>
        /// Reads the field named data from the ItemShop component found at that path.
        /// </summary>
        private IShopItemData Offer(int tab, int index) => FarmHost.Scene.Get<IShopItemData>(Scene.Find(Item(tab, index)).GetComponent<ItemShop>(), "data");

        [Fact]
        public void TheShopButtonShowsTheQuickList()
        {
            Tap("WindowTopRight/btnShop");
            Assert.Equal(Page.Shop, Scene.Page);
            // Tab 4 holds four offers: gold, seeds, gems and a real-money purchase last.
            Assert.Equal(4, Scene.Find("WindowShopFarm/tab4").transform.childCount);
            Assert.Equal("resources.gold", Offer(4, 0).ResourceID);
            Assert.Equal("resources.seeds", Offer(4, 1).ResourceID);
            Assert.Equal("resources.gems", Offer(4, 2).ResourceID);
            Assert.True(Offer(4, 3).IsPurchase);

            // Tabs are visited out of order so each toggle switches away from a different tab;
            // only the tapped tab may be active, and it must not be empty.
            foreach (int tab in new[] { 1, 2, 3, 0, 4 })
            {
                Tap("WindowShopFarm/toggle" + tab);
                Assert.Equal(Enumerable.Range(0, 5).Select(i => i == tab), Enumerable.Range(0, 5).Select(i => Scene.Find("WindowShopFarm/tab" + i).activeSelf));
                Assert.NotEqual(0, Scene.Find("WindowShopFarm/tab" + tab).transform.childCount);
            }
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("resources.gold", Offer(1, i).ResourceID));
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("resources.seeds", Offer(2, i).ResourceID));
            // The first seeds offer must show a price text.
            Assert.NotEqual("", Text(Item(2, 0) + "/price"));
            Assert.True(Offer(3, 0).IsPurchase);
        }

        [Fact]
        public void TheGemsButtonShowsTheGemsTab()
        {
            Tap("WindowResources/gemsButton");
            Assert.True(Scene.Find("WindowShopFarm/toggle0").GetComponent<Toggle>().isOn);
            Assert.Equal(5, Scene.Find("WindowShopFarm/tab0").transform.childCount);
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("resources.gems", Offer(0, i).ResourceID));
        }

        [Fact]
        public void BuyingABonusPaysItAndRaisesItsGrade()
        {
            Plant(0);
            Resource("resources.gold").Set(1000);
            Tap("WindowTopRight/btnShop");
            DataBonusFarm automation = ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.automation.0");
            // The automation bonus's position in the quick list is looked up rather than assumed.
            int index = Enumerable.Range(0, 4).First(i => Offer(4, i).IsBonus);
            Assert.Same(automation, Offer(4, index).Bonus);

            Tap(Item(4, index) + "/button");
            // Buying from 1000 gold costs 200, raises the grade to 1 and turns on automation for
            // slot 0, so income per second is no longer 0/s and the bought bonus leaves the shop
            // list.
            Assert.Equal(1, automation.Grade);
            Assert.Equal(800, Resource("resources.gold").Value);
            Assert.True(SlotData(0).Automation);
            Assert.NotEqual("0/s", Text("WindowResources/ipsValue"));
            Assert.DoesNotContain(ReferenceType.PermatentBonuses.GetDatas<DataBonusesFarm>().ShopList, x => x.Bonus == automation);
        }

        [Fact]
        public void AGemsOfferAsksForConfirmationFirst()
        {
            Tap("WindowResources/gemsButton");
            int index = Enumerable.Range(0, 5).First(i => Offer(0, i).IsTimeWarp);
            Tap(Item(0, index) + "/button");
            // The time warp offer opens a confirmation page first; gems stay at 50 until the
            // action button, after which 30 are taken and the shop returns.
            Assert.Equal(Page.PurchaseConfirm, Scene.Page);
            Assert.Equal(50, Resource("resources.gems").Value);

            Tap("WindowPurchaseConfirm/btnAction");
            Assert.Equal(Page.Shop, Scene.Page);
            Assert.Equal(20, Resource("resources.gems").Value);
        }

        [Fact]
        public void TheStoreRefusesAMoneyPurchase()
        {
            Tap("WindowTopRight/btnShop");
            // The price is a dollar amount ending in .99; tapping it leaves gems at 50 and the
            // purchase not bought.
            Assert.Matches(@"^\$\d\.99$", Text(Item(4, 3) + "/price"));
            Tap(Item(4, 3) + "/button");
            Assert.Equal(50, Resource("resources.gems").Value);
            Assert.False(Offer(4, 3).Purchase.Bought);
        }

        [Fact]
        public void AnOfferThatCannotBePaidIsNotClickable()
        {
            Tap("WindowTopRight/btnShop");
            // With the starting 100 gold the first offer's button is not interactable, and a tap
            // changes neither gold nor the profits bonus grade.
            Assert.False(Scene.Find(Item(4, 0) + "/button").GetComponent<Button>().interactable);
            Tap(Item(4, 0) + "/button");
            Assert.Equal(100, Resource("resources.gold").Value);
            Assert.Equal(0, ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.profits").Grade);
        }

        [Fact]
        public void ANewlyAffordableOfferSoundsTheNotification()
        {
            Plant(0);
            // One second of running lets the scene settle with no sound playing; after 1000 gold
            // the notification must start within 0.6 seconds.
            Scene.Run(1);
            Assert.Equal(0, Playing("notification"));
            Resource("resources.gold").Increment(1000);
            Scene.Run(0.6f);
            Assert.Equal(1, Playing("notification"));
        }

    }
}
