/*
 * Tests of the garden slots: planting a slot through the plant picker, a locked slot that gold
 * cannot pay for, income that fills and is collected, experience from collecting, and planting
 * mode, which buys seeds at 1x, 10x or Max. Each test changes the game through taps, each of which
 * runs 0.2 s of play. It then checks both the reference data and the texts on screen.
 */
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI.FARM;
using Xunit;

namespace FarmTests
{
    public class GardenTests : FarmTest
    {
        [Fact]
        public void PlantingAnEnabledSlotTakesItsStartPrice()
        {
            // The shop list is counted before planting, to show that planting adds offers to the
            // permanent bonus shop.
            int shopBefore = ReferenceType.PermatentBonuses.GetDatas<DataBonusesFarm>().ShopList.Count;
            double gold = Resource("resources.gold").Value;

            // Unlocks the cabbage's first part so that it can be picked, as FarmTest.Plant does
            // for a locked plant.
            ReferenceType.Plants.GetData<DataPlant>("plant.cabbage").UpgradeAt(0);

            Tap(Slot(1));
            Assert.Equal(Page.PickPlant, Scene.Page);
            Assert.True(Scene.Find("WindowPickPlant/itemsParent").transform.childCount >= 6);
            Assert.Contains("Pick a plant", Text("WindowPickPlant/title"));
            Assert.Contains("common", Text("WindowPickPlant/title"));

            // The first picker item offers no tappable button here, so the cabbage is picked at
            // index 1.
            Assert.False(Scene.Tap("WindowPickPlant/itemsParent/ItemPickPlant(Clone)[0]/button"));
            Assert.DoesNotContain("ItemPickPlant(Clone)[0]/button", Scene.Screen());
            Tap("WindowPickPlant/itemsParent/ItemPickPlant(Clone)[1]/button");
            Assert.Equal(Page.Base, Scene.Page);
            Assert.Equal("plant.cabbage", SlotData(1).PlantId);
            Assert.Equal(1, SlotData(1).SeedsCount);
            // Planting slot 1 costs its start price of 60 gold.
            Assert.Equal(gold - 60, Resource("resources.gold").Value);
            Assert.True(ReferenceType.PermatentBonuses.GetDatas<DataBonusesFarm>().ShopList.Count > shopBefore);

            // Opens the cabbage's other parts 1 to 3, so all four are unlocked when the bed sprite
            // is read.
            for (int i = 1; i < 4; i++)
            {
                ReferenceType.Plants.GetData<DataPlant>("plant.cabbage").UpgradeAt(i);
            }
            Assert.Equal("UI/Icons/Bg/image_bed_0", Scene.Find(Slot(1) + "/ground").GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void AnEmptySlotGoldCannotPayForStaysLocked()
        {
            // Slot 2 costs more than the starting gold, so the tap changes neither the page nor
            // the slot's state.
            Tap(Slot(2));
            Assert.Equal(Page.Base, Scene.Page);
            Assert.Equal(SlotState.Locked, SlotData(2).State);
        }

        [Fact]
        public void APlantedSlotFillsOverItsIntervalAndATapCollects()
        {
            Plant(0);
            // 1.1 s covers one 1 s interval with margin, so the label shows one unit.
            Scene.Run(1.1f);
            Assert.Equal("1", Text(Slot(0) + "/normalGO/incomeLabel"));
            double gold = Resource("resources.gold").Value;

            Tap(Slot(0));
            // The tap pays the one ready unit into gold, empties the label and starts a coin
            // animation.
            Assert.Equal(gold + 1, Resource("resources.gold").Value);
            Assert.Equal("", Text(Slot(0) + "/normalGO/incomeLabel"));
            Assert.NotNull(Scene.Find("WindowResources/goldAnimationParent/coin(Clone)"));
        }

        [Fact]
        public void CollectingNowAndThenGivesExperience()
        {
            Plant(0);
            // Each round waits 1.05 s, just over one interval, and then collects; the loop stops
            // as soon as any experience arrives, and gives up after 80 rounds.
            for (int i = 0; i < 80 && Resource("resources.experience").Value == 0; i++)
            {
                Scene.Run(1.05f);
                Tap(Slot(0));
            }
            Assert.Equal(50, Resource("resources.experience").Value);
        }

        [Fact]
        public void PlantingModeBuysSeedsByTheCountButton()
        {
            Plant(0);
            Tap("WindowBotLeft/modeButton");
            Assert.Equal(Page.Plant, Scene.Page);
            Assert.Equal(SlotState.EmptyPlant, SlotData(0).State);
            Assert.Equal("4", Text(Slot(0) + "/plantGO/priceLabel"));

            Tap("WindowBotLeft/pcmModeButton");
            Assert.Equal("10x", Text("WindowBotLeft/pcmModeButtonText"));
            double gold = Resource("resources.gold").Value;
            // At 10x the tap takes the slot from 1 seed to 10, so the expected cost is the game's
            // own price for 9 more seeds.
            double price = SlotData(0).AddSeedsPrice(ExtensionsBase.Profile, 9);
            Tap(Slot(0));
            Assert.Equal(10, SlotData(0).SeedsCount);
            Assert.Equal(gold - price, Resource("resources.gold").Value, 6);
            // With 10 seeds the interval is 0.5 s, where one seed gave 1 s.
            Assert.Equal(0.5, SlotData(0).IncomeInterval);
            Assert.Single(Scene.Root.GetComponentsInChildren<ItemPopup>());

            // The count button cycles 1x, 10x, Max and back to 1x.
            Tap("WindowBotLeft/pcmModeButton");
            Assert.Equal("Max", Text("WindowBotLeft/pcmModeButtonText"));
            Tap("WindowBotLeft/pcmModeButton");
            Assert.Equal("1x", Text("WindowBotLeft/pcmModeButtonText"));
        }

        [Fact]
        public void TooLittleGoldBuysNoSeeds()
        {
            Plant(0);
            // 3 gold is below the price of 4 for one seed, so the slot is only partly plantable
            // and the tap buys nothing.
            Resource("resources.gold").Set(3);
            Tap("WindowBotLeft/modeButton");
            Assert.Equal(SlotState.EmptyPlantPartially, SlotData(0).State);
            Tap(Slot(0));
            Assert.Equal(1, SlotData(0).SeedsCount);
            Assert.Equal(3, Resource("resources.gold").Value);
        }
    }
}
