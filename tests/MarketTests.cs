/*
 * Tests of the market. Below six planted slots it only shows a lock text. With six planted slots a
 * harvest removes the plants and turns the season's gold into seeds. It also resets the slots, the
 * gold and the permanent bonuses, and starts a new season.
 */
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI;
using Xunit;

namespace FarmTests
{
    public class MarketTests : FarmTest
    {
        /// <summary>
        /// Ten million gold lets every Plant call pay, for slots 0 to count - 1.
        /// </summary>
        private void PlantSlots(int count)
        {
            Resource("resources.gold").Set(1e7);
            for (int i = 0; i < count; i++)
            {
                Plant(i);
            }
        }

        [Fact]
        public void TheMarketIsLockedBelowSixPlantedSlots()
        {
            PlantSlots(5);
            Tap("WindowBotLeft/btnMarket");
            Assert.Equal(Page.Market, Scene.Page);
            Assert.Equal("Plant six beds to open the market", Text("WindowMarket/text1"));
            Tap("WindowMarket/btnMarket");
            Assert.Equal(Page.Base, Scene.Page);
        }

        [Fact]
        public void AHarvestStartsANewSeasonWithSeeds()
        {
            PlantSlots(6);
            Assert.True(Farm.FirstSeason);
            // Grade 1 is set here so that the harvest can be shown resetting it to 0.
            ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.automation.0").Grade = 1;
            // The season gold is read before the harvest, because the seeds it yields are taken
            // from this value.
            double season = Resource("resources.gold.season").Value;
            Tap("WindowBotLeft/btnMarket");
            Assert.Equal("Now, for an ad", Text("WindowMarket/buttonText"));
            Assert.NotEqual("", Text("WindowMarket/value3"));

            Tap("WindowMarket/btnMarket");
            Assert.Equal(Page.Harvest, Scene.Page);
            Assert.Equal(3, Scene.Find(Slot(0) + "/plantsParent").transform.childCount);
            for (int i = 0; i < 3; i++)
            {
                // Each tap, followed by 0.3 s of play in all, removes one of the three plants from
                // the slot.
                Tap(Slot(0));
                Scene.Run(0.1f);
            }
            Assert.Equal(0, Scene.Find(Slot(0) + "/plantsParent").transform.childCount);
            Assert.True(Scene.Find("WindowBackground/cartParent").transform.childCount > 0);

            Tap("WindowMarketNextSeason/btnMarket");
            Assert.Equal(Page.NextSeasonBonus, Scene.Page);
            // The seeds come to a thousandth of the season gold; e.g. 5000 season gold gives 5
            // seeds.
            Assert.Equal(season * 0.001, Resource("resources.seeds").Value, 6);
            Assert.Equal(0, Resource("resources.gold").Value);
            Assert.All(Enumerable.Range(0, 9), i => Assert.False(SlotData(i).IsFilled));
            Assert.Equal(0, ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.automation.0").Grade);
            Assert.Equal(1, Farm.HarvestedTimes);
            Assert.False(Farm.FirstSeason);

            Scene.Run(3.5f);
            // The new season bonus shows three percent per seed, the same rate as the seeds info
            // page (100 seeds show 300%).
            Assert.Equal((3 * Resource("resources.seeds").Value).ToFormatNumberFarm(3) + "%", Text("WindowNewSeasonBonus/val"));
        }
    }
}
