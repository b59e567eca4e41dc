/*
 * Checks the farm's economy rules directly on data objects, without tapping the UI: seed prices
 * and discounts, seed thresholds that change a slot's interval and profit, bonus multipliers, shop
 * ordering and notifications, loot box pricing and draws, and plant grid upgrades. Each test
 * starts from the state the FarmTest base provides and uses its helpers Plant, SlotData and
 * Resource to change and read that state. Notifications are counted by the nested Probe, which
 * subscribes to UI messages in its constructor, so a Probe must be created before the action whose
 * messages it should count.
 */
using System.Collections.Generic;
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using Xunit;

namespace FarmTests
{
    public class RulesTests : FarmTest
    {
        /// <summary>
        /// Every payment and reward here goes through this single profile, so prices and maximum
        /// counts depend on the resources it holds.
        /// </summary>
        private static IPayer Payer => ExtensionsBase.Profile;

        [Fact]
        public void SeedPricesGrowWithTheSeedsAndFallByTheDiscount()
        {
            // An unplanted slot 0 costs nothing to seed, while slot 1 shows 60, the same start
            // price the loading screen test reads for the second slot.
            Assert.Equal(0, SlotData(0).AddSeedsPrice(Payer));
            Assert.Equal(60, SlotData(1).AddSeedsPrice(Payer));
            Plant(0);
            Assert.Equal(4, SlotData(0).AddSeedsPrice(Payer));
            // Once planted, each further seed costs 1.07 times the last, so two seeds from 4 cost
            // 4 + 4.28 = 8.28, compared to six decimal places.
            Assert.Equal(4 + 4 * 1.07, SlotData(0).AddSeedsPrice(Payer, 2), 6);
            SlotData(0).AddSeeds(1, Payer);
            // After one seed is bought, a single seed costs the second step, 4.28.
            Assert.Equal(4 * 1.07, SlotData(0).AddSeedsPrice(Payer), 6);

            var price = (ReferencePrice)SlotData(0).Reference.Price;
            Resource("resources.gold").Set(11.1);
            // With 11.1 gold, two seeds cost 4.28 + 4.58 = 8.86 and a third at about 4.90 would
            // pass 11.1, so the maximum is 2.
            Assert.Equal(2, price.GetMaximumCount(Payer));

            ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.slot.discount.0").Reward(null, Payer);
            // The slot discount scales the price by 0.8: 4.28 becomes 3.424, and three seeds now
            // cost about 3.42 + 3.66 + 3.92 = 11.01, within 11.1.
            Assert.Equal(4 * 1.07 * 0.8, SlotData(0).AddSeedsPrice(Payer), 6);
            Assert.Equal(3, price.GetMaximumCount(Payer));
            SlotData(0).Clear();
            // Clearing the slot leaves the price with an empty discount id.
            Assert.Equal("", price.DiscountId);
        }

        [Fact]
        public void SeedThresholdsHalveTheIntervalAndDoubleTheProfit()
        {
            Plant(0);
            // With gold set to 1e12, money never limits the seed purchases below.
            Resource("resources.gold").Set(1e12);
            SlotData(0).AddSeeds(8, Payer);
            Assert.Equal(1, SlotData(0).IncomeInterval);
            SlotData(0).AddSeeds(1, Payer);
            // The purchase after eight added seeds crosses a threshold and halves the interval
            // from 1 to 0.5.
            Assert.Equal(0.5, SlotData(0).IncomeInterval);
            SlotData(0).AddSeeds(14, Payer);
            Assert.Equal(24, SlotData(0).IncomeValue);
            SlotData(0).AddSeeds(1, Payer);
            // Fourteen more seeds keep the profit at 24; the next one crosses a threshold and
            // raises it to 50.
            Assert.Equal(50, SlotData(0).IncomeValue);
            SlotData(0).AddSeeds(25, Payer);
            Assert.Equal(0.25, SlotData(0).IncomeInterval);
            // Twenty-five more halve the interval again to 0.25, and the closest threshold pair is
            // then reported as 50 and 75.
            Assert.Equal(new KeyValuePair<int, int>(50, 75), SlotData(0).GetClosestModCount());
        }

        [Fact]
        public void BonusesSeedsAndTimeBonusesActOnEverySlot()
        {
            Plant(0);
            Assert.Equal(1, SlotData(0).IncomeValue);
            Resource("resources.seeds").Set(100);
            // Each step multiplies slot 0's income: 100 seeds take it from 1 to 4, the global
            // profits bonus doubles it to 8, the slot's own profits bonus triples it to 24, and
            // the rain time bonus doubles it to 48.
            Assert.Equal(4, SlotData(0).IncomeValue);
            ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.profits").Reward(null, Payer);
            Assert.Equal(8, SlotData(0).IncomeValue);
            ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.slot.profits.0").Reward(null, Payer);
            Assert.Equal(24, SlotData(0).IncomeValue);
            ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.rain").Buy(Payer, true, null);
            Assert.Equal(48, SlotData(0).IncomeValue);
            ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.sun").Buy(Payer, true, null);
            // The sun bonus acts on the interval instead of the value, bringing it to one third.
            Assert.Equal(1 / 3d, SlotData(0).IncomeInterval, 6);
        }

        [Fact]
        public void TheShopListIsInPriceOrderAndNotifiesNewlyAffordableOffers()
        {
            // The probe exists before gold changes, so it counts the notification raised when
            // offers first become affordable.
            var notified = new Probe(Message.ShopNotification);
            Plant(0);
            Resource("resources.gold").Set(1e6);
            List<IShopItemData> list = ReferenceType.PermatentBonuses.GetDatas<DataBonusesFarm>().ShopList;
            // Comparing the list with its own sorted amounts checks ascending price order without
            // knowing the prices.
            Assert.Equal(list.Select(x => x.Grade.Price.Amount).OrderBy(x => x), list.Select(x => x.Grade.Price.Amount));
            Assert.Equal(1, notified.Count);
            Resource("resources.gold").Increment(1);
            // One more gold makes no offer newly affordable, so the count stays at 1, while
            // setting seeds to 10 does and raises it to 2.
            Assert.Equal(1, notified.Count);
            Resource("resources.seeds").Set(10);
            Assert.Equal(2, notified.Count);
        }

        [Fact]
        public void TheSeedsProfitsTiersFollowTheStoredGrade()
        {
            DataBonusFarm bonus = ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.seeds.profits");
            bonus.Grade = 7;
            // Send stores the grade that was set; grade 7 then costs 1e10 and the next grade 1e11,
            // a tenfold step.
            bonus.Send();
            Assert.Equal(1e10, bonus.CurrentGrade.Price.Amount);
            Assert.Equal(1e11, bonus.NextGrade.Price.Amount);
        }

        [Fact]
        public void LootBoxesPriceTripleAndOpenAPlantOfTheDrawnRarity()
        {
            DataLootBoxesFarm boxes = ReferenceType.LootBox.GetDatas<DataLootBoxesFarm>();
            boxes.OneBought();
            boxes.OneBought(true);
            // Two purchases, the second with the flag set, leave the price at 300 and the total at
            // 2.
            Assert.Equal(300, boxes.CurrentPrice);
            Assert.Equal(2, boxes.Total);

            var rarity = ReferenceType.LootBox.GetRef<ReferenceLootBox>("lootBox.rarity1");
            // Twenty draws make a random mismatch likely to show: every drawn plant must have
            // rarity 1.
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal(1, ReferenceType.Plants.GetRef<ReferencePlant>(rarity.Rewards.GetOne().ResourceId).Rarity);
            }

            var opened = new Probe(Message.OpenBox);
            boxes.AddLootBoxes(2);
            ReferenceType.LootBox.GetData<DataLootBoxFarm>("lootBox.common").Buy(Payer, false, null);
            ReferenceType.LootBox.GetData<DataLootBoxFarm>("lootBox.golden").Buy(Payer, false, null);
            // Two added boxes and two buys leave one owned box; each buy sends one OpenBox
            // message, and the last carries a DataPlant as its first parameter.
            Assert.Equal(1, boxes.Owned);
            Assert.Equal(2, opened.Count);
            Assert.IsType<DataPlant>(opened.Last[0]);
        }

        [Fact]
        public void FourCornersOpenAPlantAndEachFullGridRaisesItsLevel()
        {
            DataPlant plant = ReferenceType.Plants.GetData<DataPlant>("plant.carrot");
            Assert.False(plant.Unlocked);
            plant.UpgradeAt(0);
            // The first corner unlocks the plant at level -1; the other three corners bring it to
            // level 0, expose nine parts and count it as the second opened plant.
            Assert.True(plant.Unlocked);
            Assert.Equal(-1, plant.Level);
            for (int i = 1; i < 4; i++)
            {
                plant.UpgradeAt(i);
            }
            Assert.Equal(0, plant.Level);
            Assert.Equal(9, plant.PartsCount);
            Assert.Equal(2, Farm.OpenedPlants);
            // Each level needs nine upgrades, one per grid cell, and GetRandomUpgradable must keep
            // returning an index other than 9 while cells remain.
            for (int level = 1; level <= 3; level++)
            {
                for (int i = 0; i < 9; i++)
                {
                    Assert.NotEqual(9, plant.GetRandomUpgradable());
                    plant.UpgradeAt(plant.GetRandomUpgradable());
                }
                Assert.Equal(level, plant.Level);
            }
            Assert.True(plant.Completed);
            // After three full grids the plant is completed with a profit bonus of 1.75, and a
            // further upgrade leaves the level at 3.
            Assert.Equal(1.75, plant.ProfitsLevelBonus);
            plant.UpgradeAt(0);
            Assert.Equal(3, plant.Level);
        }

        /// <summary>
        /// Counts a message sent to the UI.
        /// </summary>
        private class Probe : ISubscriber
        {
            private readonly Message message;

            public int Count { get; private set; }

            public object[] Last { get; private set; }

            public string Description { get; set; }

            /// <summary>
            /// Registration happens here, so the probe sees only messages sent after it is built.
            /// </summary>
            public Probe(Message message)
            {
                this.message = message;
                ExtensionsBase.AddSubscriber(StaticType.UI, this);
            }

            /// <summary>
            /// Only the watched message is counted; Last keeps the parameters of the most recent
            /// one and stays null until one arrives.
            /// </summary>
            public void Reaction(Message message, params object[] parameters)
            {
                if (message == this.message)
                {
                    Count++;
                    Last = parameters;
                }
            }
        }
    }
}
