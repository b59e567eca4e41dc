/*
 * Tests of the crops page: its list of plants, its level rows, its loot box offers and the odds
 * page. Boxes are opened both with gold and with owned boxes, and the page is closed with Escape.
 * What a box opened is checked through a sum taken over all plants, so the tests hold whichever
 * part a box unlocks.
 */
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI.FARM;
using UnityEngine;
using Xunit;

namespace FarmTests
{
    public class CropsTests : FarmTest
    {
        /// <summary>
        /// Path of the box offer at the given index in the crops window's box panel.
        /// </summary>
        private static string Offer(int index) => $"WindowCrops/boxesPanel/ItemShop(Clone)[{index}]";

        /// <summary>
        /// A number that grows by exactly 1 for each newly unlocked part: the level weighs 100 and
        /// each set bit of UnlockState adds 1; e.g. level 0 with UnlockState 5 (bits 0 and 2) gives
        /// 100 + 2 = 102.
        /// </summary>
        private static long Parts(DataPlant plant) => (plant.Level + 1) * 100 + System.Numerics.BitOperations.PopCount((ulong)plant.UnlockState);

        [Fact]
        public void CropsShowThePlantsTheLevelsAndTheBoxOffers()
        {
            Tap("WindowTopRight/btnCrops");
            Assert.Equal(Page.Crops, Scene.Page);
            Assert.Equal(12, Scene.Find("WindowCrops/itemsParent").transform.childCount);
            Assert.Equal(3, Scene.Find("WindowCrops/cropsLevelsParent").transform.childCount);
            Assert.Equal("1/12", Text("WindowCrops/cropsLevelsParent/ItemCropsLevel(Clone)[0]/value"));
            Assert.Equal("100", Text(Offer(0) + "/price"));
            Assert.Equal("100", Text(Offer(1) + "/price"));
            Assert.Equal("300", Text(Offer(2) + "/price"));

            Tap("WindowCrops/btnInfo");
            Assert.Equal(Page.LootBoxesInfo, Scene.Page);
            Assert.Equal(new[] { "70%", "20%", "8%", "2%" }, Enumerable.Range(0, 4).Select(i => Text("WindowLootBoxesInfo/commonValues" + i)));
            Assert.Equal("Legendary", Text("WindowLootBoxesInfo/goldenTexts3"));
        }

        [Fact]
        public void OpeningABoxUnlocksAPartOfAPlant()
        {
            Resource("resources.gold").Set(1000);
            Tap("WindowTopRight/btnCrops");
            // The sum over all plants is taken before opening, so the check does not depend on
            // which plant the box chose.
            long before = ReferenceType.Plants.GetDatas<DataPlants>().Items.Sum(x => Parts((DataPlant)x));

            Tap(Offer(0) + "/button");
            // The first opening costs 100 of the 1000 gold.
            Assert.Equal(900, Resource("resources.gold").Value);
            Assert.True(Scene.Find("WindowCrops/unlockGO/unlockGOButton/ItemPickPlant(Clone)").activeInHierarchy);
            Scene.Run(0.3f);
            Assert.Equal(before + 1, ReferenceType.Plants.GetDatas<DataPlants>().Items.Sum(x => Parts((DataPlant)x)));
            // The offer's price triples after each opening: 100, then 300, then 900.
            Assert.Equal("300", Text(Offer(0) + "/price"));

            Tap("WindowCrops/unlockGO/unlockGOButton");
            Assert.False(Scene.Find("WindowCrops/unlockGO/unlockGOButton/ItemPickPlant(Clone)").activeInHierarchy);
            Tap(Offer(0) + "/button");
            // The second opening costs 300, leaving 900 - 300 = 600.
            Assert.Equal(600, Resource("resources.gold").Value);
            Assert.Equal("900", Text(Offer(0) + "/price"));
            // Only one picked plant is shown, because the first one was dismissed by tapping the
            // unlock button.
            Assert.Single(Scene.Find("WindowCrops/unlockGO/unlockGOButton").GetComponentsInChildren<ItemPickPlant>());
            // With 600 gold the offer at 900 cannot be bought, so its button is not interactable.
            Assert.False(Scene.Find(Offer(0) + "/button").GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void OwnedBoxesMakeTheFirstOfferFree()
        {
            Tap("WindowTopRight/btnCrops");
            Tap("WindowCrops/btnCheat");
            Tap(Offer(1) + "/button");
            // After the cheat button and a tap on offer 1, five boxes are owned; opening offer 0
            // then spends one of those boxes instead of gold.
            Assert.Equal(5, ReferenceType.LootBox.GetDatas<DataLootBoxesFarm>().Owned);
            Assert.Equal("Free", Text(Offer(0) + "/price"));

            Tap(Offer(0) + "/button");
            Assert.Equal(4, ReferenceType.LootBox.GetDatas<DataLootBoxesFarm>().Owned);
        }

        [Fact]
        public void EscapeClosesTheCrops()
        {
            Tap("WindowTopRight/btnCrops");
            Scene.Key(KeyCode.Escape);
            Assert.Equal(Page.Base, Scene.Page);
        }
    }
}
