/*
 * Tests of the menus around the farm: the daily reward and its timer, level ups from experience,
 * the statistics page, settings with their language choice, the seeds info page and a time warp
 * bought in the shop. Checks read the texts, sounds and resources after taps. The language test
 * restarts to show that the choice is saved.
 */
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI.FARM;
using UnityEngine;
using Xunit;

namespace FarmTests
{
    public class MenuTests : FarmTest
    {
        private static string Daily(int index) => $"WindowDaily/itemsParent/ItemDaily(Clone)[{index}]";

        [Fact]
        public void TheDailyRewardIsClaimedOnceItsTimerHasRunOut()
        {
            Tap("WindowTopRight/btnDaily");
            Assert.Equal(Page.DailyBonus, Scene.Page);
            Assert.Equal(7, Scene.Find("WindowDaily/itemsParent").transform.childCount);
            Assert.Equal("500", Text(Daily(0) + "/text"));
            Assert.Equal("3X", Text(Daily(6) + "/text"));

            // The daily claim adds 500 to the starting gold of 100, giving 600.
            Tap("WindowDaily/btnClaim");
            Assert.Equal(600, Resource("resources.gold").Value);
            Assert.Equal(1, ReferenceType.RewardsCounter.GetData<DataRewardCounter>("rewards.counter.daily").Counter);
            Assert.Equal("Come back tomorrow", Text("WindowDaily/textButton"));
            Assert.True(Scene.Find(Daily(0) + "/owned1").activeSelf);
            Assert.True(Scene.Find(Daily(1) + "/tomorrow").activeSelf);
            Assert.False(Scene.Find("WindowDaily/btnClaim").GetComponent<UnityEngine.UI.Button>().interactable);

            Tap("WindowDaily/btnClose");
            Scene.Run(1);
            Assert.Equal(0, Playing("notification"));
            // Moves the daily timer back by a day, so within 0.6 s the claim is open again and the
            // notification plays; the earlier check shows that nothing played before this.
            Resource("resources.time.daily").Increment(-86400);
            Scene.Run(0.6f);
            Assert.Equal(1, Playing("notification"));
            Assert.Equal("Claim", Text("WindowDaily/textButton"));
        }

        [Fact]
        public void ExperiencePastTheNextLevelRaisesTheLevelAndPaysItsReward()
        {
            Resource("resources.experience").Increment(150);
            Assert.Equal("2", Text("WindowResources/levelValue"));
            Assert.Equal(50 / 150f, Scene.Find("WindowResources/levelBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 4);
            Assert.Equal("Level 2", Text("WindowPopups/textLevelUp"));
            Assert.Equal("+10", Text("WindowPopups/valueLevelUp"));
            // Level 2's reward of 10 gems comes on top of the starting 50.
            Assert.Equal(60, Resource("resources.gems").Value);
            Assert.Equal(1, Playing("levelUp"));
        }

        [Fact]
        public void StatisticsShowTheFarmsCounts()
        {
            Plant(0);
            Scene.Run(1.1f);
            Tap(Slot(0));
            Tap("WindowResources/statButton");
            Assert.Equal(Page.Stat, Scene.Page);
            Assert.Equal("Newcomer", Text("WindowStat/subtitle"));
            string[] rows = Enumerable.Range(0, 9).Select(i => Text("WindowStat/label" + i) + " " + Text("WindowStat/value" + i)).ToArray();
            // Gold in all is the one collected unit, and one plant is opened because Plant
            // unlocked the wheat's first part.
            Assert.Equal(new[] { "Level 1", "Experience 0", "Seasons harvested 0", "Gold in all 1", "Seeds in all 0", "Taps 2", "Hours played 0", "Plants opened 1", "Loot boxes 0" }, rows);
        }

        [Fact]
        public void SettingsOpenStatisticsAndTheLanguages()
        {
            Tap("WindowTopRight/btnSettings");
            Assert.Equal(Page.Settings, Scene.Page);
            Tap("WindowSettingsFarm/btnStat");
            Assert.Equal(Page.Stat, Scene.Page);
            Tap("WindowStat/btnClose");
            Tap("WindowTopRight/btnSettings");

            Tap("WindowSettingsFarm/btnPurchases");
            Assert.Equal(50, Resource("resources.gems").Value);

            Tap("WindowSettingsFarm/btnLanguage");
            Assert.Equal(Page.Language, Scene.Page);
            Assert.Equal("English", Text("WindowLanguage/buttonPrefab/Text"));
            // The second language button is the clone made from the prefab.
            Assert.Equal("Русский", Text("WindowLanguage/buttonPrefab(Clone)/Text"));
            Tap("WindowLanguage/buttonPrefab(Clone)");
            Assert.Equal(Page.Settings, Scene.Page);
            Tap("WindowSettingsFarm/btnStat");
            Assert.Equal("Уровень", Text("WindowStat/label0"));

            // The chosen language survives a restart.
            Restart();
            Tap("WindowResources/statButton");
            Assert.Equal("Уровень", Text("WindowStat/label0"));
        }

        [Fact]
        public void SeedsInfoShowsTheWeightOfASeedAndOfAllSeeds()
        {
            Resource("resources.seeds").Set(100);
            Tap("WindowResources/seedsButton");
            Assert.Equal(Page.SeedsInfo, Scene.Page);
            // 100 seeds at 3% each give 300% in all.
            Assert.Equal("3%", Text("WindowSeedsInfo/value1"));
            Assert.Equal("300%", Text("WindowSeedsInfo/value2"));
        }

        [Fact]
        public void ATimeWarpAddsTheIncomeOfItsSecondsToAutomatedSlots()
        {
            Plant(0);
            Plant(1);
            SlotData(0).SetAutomation(true);
            Tap("WindowResources/gemsButton");
            // The time warp is found by reading each of the first five items' data field through
            // FarmHost.Scene.Get, so the test does not depend on the order of the shop.
            int index = Enumerable.Range(0, 5).First(i => FarmHost.Scene.Get<IShopItemData>(Scene.Find($"WindowShopFarm/tab0/ItemShop(Clone)[{i}]").GetComponent<ItemShop>(), "data").IsTimeWarp);
            Assert.Equal("Get 1 hour of income now", Text($"WindowShopFarm/tab0/ItemShop(Clone)[{index}]/text"));
            double ready = SlotData(0).IncomeReady;
            Tap($"WindowShopFarm/tab0/ItemShop(Clone)[{index}]/button");
            Tap("WindowPurchaseConfirm/btnAction");
            // An hour of income at 1/s is 3600; the range up to 3601 allows for the seconds played
            // during the taps, while slot 1, which is not automated, gets nothing.
            Assert.InRange(SlotData(0).IncomeReady - ready, 3600, 3601);
            Assert.Equal(0, SlotData(1).IncomeReady);
        }
    }
}
