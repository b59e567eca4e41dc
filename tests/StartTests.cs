/*
 * Checks startup and two shared UI items. The first test quits the running engine, runs the
 * console host's Main with scripted input and reads the lines it prints; the second creates a
 * daily bonus item and a skin item directly under the popups window and reads their fields.
 */
using System;
using System.IO;
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI;
using FarmHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FarmTests
{
    public class StartTests : FarmTest
    {
        [Fact]
        public void TheLoadingScreenCountsUpToTheBaseLayer()
        {
            // The engine is quit so Main can start its own; Main reads the single input line
            // screen and its output is captured.
            Engine.Quit();
            var output = new StringWriter();
            Console.SetIn(new StringReader("screen\n"));
            Console.SetOut(output);
            try
            {
                Program.Main();
            }
            finally
            {
                // Standard output is restored even if Main throws, so later tests still print to
                // the console.
                Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            }
            string[] lines = output.ToString().Split('\n').Select(x => x.Trim()).ToArray();

            // The first five lines are the loading steps and the base page; nine slots each show a
            // start price label, the second at 60, and the counters show the starting resources.
            Assert.Equal(new[] { "Loading 0%", "Loading 30%", "Loading 50%", "Loading 100%", "page: Base" }, lines.Take(5));
            Assert.Equal(9, lines.Count(x => x.Contains("/emptyGO/startPriceLabel: ")));
            Assert.Contains("slotsParent/ItemSlot(Clone)[1]/emptyGO/startPriceLabel: 60", lines);
            Assert.Contains("goldValue: 100", lines);
            Assert.Contains("gemsValue: 50", lines);
            Assert.Contains("seedsValue: 0", lines);
            Assert.Contains("ipsValue: 0/s", lines);
            Assert.Contains("levelValue: 1", lines);
            Assert.Contains("plantsValue: 1/12", lines);
        }

        [Fact]
        public void TheSharedDailyAndSkinItemsShowTheirData()
        {
            Transform parent = Scene.Find("WindowPopups").transform;
            ReferenceType.Longs.GetData<DataLong>("longs.daily").Set(9);
            var reward = (ReferenceRewardUniversal)ReferenceType.RewardsCounter.GetRef<ReferenceRewardCounter>("rewards.counter.daily").Rewards.Items[1];
            // The daily prefab path is swapped only for this check and restored in finally, so
            // other tests keep the shared one.
            UIItems.Prefabs[UIItemType.ItemDailyBonus] = "UI/Items/ItemDailyBonus";
            try
            {
                var day = (Component)UIItemType.ItemDailyBonus.Create(parent, reward, 2);
                // Created for index 2 with the daily counter at 9, the item reads Day 3 and shows
                // the opened chest and the blink.
                Assert.Equal("Day 3", Text(day, "dayCaption"));
                Assert.Equal("10", Text(day, "bonusAmountText"));
                Assert.True(FarmHost.Scene.Get<RectTransform>(day, "opendChestIconPlace").gameObject.activeSelf);
                Assert.True(FarmHost.Scene.Get<RectTransform>(day, "blinckPlace").gameObject.activeSelf);
            }
            finally
            {
                UIItems.Prefabs[UIItemType.ItemDailyBonus] = "UI/Items/ItemDaily";
            }

            var hero = new DataUnitHero("0", References.Find("hero.gardener"));
            var skin = (Component)UIItemType.ItemLevelSkin.Create(parent, hero, new GameObject().AddComponent<ToggleGroup>());
            // A new gardener hero's skin item shows as locked, with the gardener icon and no used
            // check.
            Assert.True(FarmHost.Scene.Get<RectTransform>(skin, "lockedBG").gameObject.activeSelf);
            Assert.Equal("UI/Icons/Heroes/gardener", FarmHost.Scene.Get<Image>(skin, "skinIcon").sprite.name);
            Assert.False(FarmHost.Scene.Get<RectTransform>(skin, "usedSkinCheckIcon").gameObject.activeSelf);
        }

        /// <summary>
        /// Reads the text of the TMP text field with this name on the given component.
        /// </summary>
        private static string Text(Component owner, string field) => FarmHost.Scene.Get<TMPro.TMP_Text>(owner, field).text;
    }
}
