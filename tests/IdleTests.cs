/*
 * Tests of income earned without taps or while the game is closed. Automated slots earn on their
 * own, a manual slot gets one interval for time away, and a long absence opens the idle result
 * page. Idle income can also be collected directly, either normally or through an ad. AwayFor
 * fakes an absence by quitting, moving the saved timestamps back and starting again, so the game
 * sees the elapsed time only through the save.
 */
using System.Collections.Generic;
using CyreLor;
using CyreLor.FARM;
using Xunit;

namespace FarmTests
{
    public class IdleTests : FarmTest
    {
        /// <summary>
        /// Moves the farm's nonIdleTimeStamp and the lastCollectedTS of each of the nine slots back
        /// by the given seconds in the saved profile, between the quit and the start.
        /// </summary>
        private void AwayFor(double seconds)
        {
            RestartWithSave(save =>
            {
                Earlier((Dictionary<string, object>)save["farm"], "nonIdleTimeStamp", seconds);
                // Covers slot.0 to slot.8; Saved picks each slot from the save by its referenceId.
                for (int i = 0; i < 9; i++)
                {
                    Earlier(Saved(save, "slots", "slot." + i), "lastCollectedTS", seconds);
                }
            });
        }

        [Fact]
        public void AnAutomatedSlotEarnsUntappedAndWhileAway()
        {
            Plant(0);
            Resource("resources.gold").Set(1000);
            // Gold is raised to 1000 first, and rewarding the first automation bonus switches slot
            // 0 to automation.
            ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.automation.0").Reward(null, ExtensionsBase.Profile);
            Assert.True(SlotData(0).Automation);
            Assert.Equal("1/s", Text("WindowResources/ipsValue"));
            Scene.Run(3.05f);
            // 3.05 s at 1/s gives 3 whole units ready.
            Assert.Equal(3, SlotData(0).IncomeReady);

            AwayFor(30);
            // Compared at 0 decimals, so fractions from the frames run while restarting do not
            // fail the test.
            Assert.Equal(30, SlotData(0).IncomeReady, 0);
        }

        [Fact]
        public void AManualSlotPaysOneIntervalForTheTimeAway()
        {
            Plant(0);
            // Planting mode on, a tap buys one more seed at 1x, and planting mode goes off again,
            // leaving 2 seeds.
            Tap("WindowBotLeft/modeButton");
            Tap(Slot(0));
            Tap("WindowBotLeft/modeButton");
            AwayFor(30);
            Assert.Equal(Page.Base, Scene.Page);
            Assert.Equal(2, SlotData(0).SeedsCount);
            // With 2 seeds one interval pays 2, and 30 s away still gives only that one interval.
            Assert.Equal(2, SlotData(0).IncomeReady);
        }

        [Fact]
        public void AStartAfterTheIdleWindowShowsTheIdleResult()
        {
            Plant(0);
            SlotData(0).SetAutomation(true);
            AwayFor(3600);
            Assert.Equal(Page.IdleResult, Scene.Page);
            // An hour away at 1/s gives 3600, shown as 3.6K.
            Assert.Equal("3.6K", Text("WindowIdleResult/val"));
            Assert.Equal("Double", Text("WindowIdleResult/buttonText"));

            Tap("WindowIdleResult/btnAction");
            // Doubling takes the idle income from 3600 to 7200 and turns the button into Collect.
            Assert.Equal(7200, SlotData(0).IncomeReady, 0);
            Assert.Equal("Collect", Text("WindowIdleResult/buttonText"));
            Scene.Run(3);
            Assert.Equal("7.2K", Text("WindowIdleResult/val"));

            Tap("WindowIdleResult/btnAction");
            Assert.Equal(Page.Base, Scene.Page);
        }

        [Fact]
        public void QuittingKeepsTheFarm()
        {
            Plant(0);
            Resource("resources.gold").Set(5000);
            // Gold is set to 5000 so that the second planting can be paid.
            Plant(1);
            Scene.Run(1.1f);
            Tap(Slot(0));
            ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.seeds.percent").Reward(null, ExtensionsBase.Profile);
            ReferenceType.Plants.GetData<DataPlant>("plant.carrot").UpgradeAt(2);
            Resource("resources.seeds").Set(12);
            double gold = Resource("resources.gold").Value;

            Restart();
            Assert.Equal(gold, Resource("resources.gold").Value);
            Assert.Equal(12, Resource("resources.seeds").Value);
            Assert.Equal("plant.wheat", SlotData(0).PlantId);
            Assert.Equal("plant.carrot", SlotData(1).PlantId);
            Assert.Equal(1, SlotData(1).SeedsCount);
            Assert.Equal(1, ReferenceType.PermatentBonuses.GetData<DataBonusFarm>("pBonus.seeds.percent").Grade);
            // Plant(1) opened the carrot's part 0 and UpgradeAt(2) opened part 2, so bits 0 and 2
            // give 5.
            Assert.Equal(5, ReferenceType.Plants.GetData<DataPlant>("plant.carrot").UnlockState);
            Assert.Equal(SlotState.Normal, SlotData(1).State);
            Assert.NotNull(Scene.Find(Slot(1) + "/plantsParent/PlantPair_0"));
        }

        [Fact]
        public void IdleIncomeIsCollectedOnceOrDoubledThroughAnAd()
        {
            Plant(0);
            SlotData(0).SetAutomation(true);
            DataSlotsFarm slots = ReferenceType.Slots.GetDatas<DataSlotsFarm>();
            // Moving LastCollectedTS 100 s back gives 100 of idle income at 1/s.
            SlotData(0).LastCollectedTS -= 100;
            Assert.Equal(100, slots.GetIdleIncome(), 0);
            double gold = Resource("resources.gold").Value;
            Assert.True(slots.CollectIdleIncome(ExtensionsBase.Profile, IdleIncomeCollectType.Normal));
            Assert.Equal(gold + 100, Resource("resources.gold").Value, 0);
            // A normal collection adds exactly that amount and clears IncomeIdle.
            Assert.Equal(0, slots.IncomeIdle);

            SlotData(0).LastCollectedTS -= 100;
            // GetIdleIncome is called again before the second collection, as in the first round.
            slots.GetIdleIncome();
            gold = Resource("resources.gold").Value;
            Assert.True(slots.CollectIdleIncome(ExtensionsBase.Profile, IdleIncomeCollectType.Ads));
            // Collecting through an ad adds 400 where the normal collection added 100.
            Assert.Equal(gold + 400, Resource("resources.gold").Value, 0);
        }
    }
}
