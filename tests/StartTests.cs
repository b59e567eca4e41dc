using System.Collections.Generic;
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
            Engine.Quit();
            Scene = FarmHost.Scene.Start();
            var shown = new List<string>();
            while (!Scene.Loaded)
            {
                string text = Text("WindowLoadingScreen/percentText");
                if (shown.Count == 0 || shown[shown.Count - 1] != text)
                {
                    shown.Add(text);
                }
                Engine.Step(FarmHost.Scene.FrameTime);
            }
            Assert.Equal(new[] { "", "Loading 0%", "Loading 30%", "Loading 50%", "Loading 100%" }, shown);

            Scene.Run(0.5f);
            Assert.Equal(Page.Base, Scene.Page);
            for (int i = 0; i < 9; i++)
            {
                Assert.True(Scene.Find(Slot(i) + "/emptyGO/startPriceLabel").activeInHierarchy);
            }
            Assert.Equal("60", Text(Slot(1) + "/emptyGO/startPriceLabel"));
            Assert.Equal("100", Text("WindowResources/goldValue"));
            Assert.Equal("50", Text("WindowResources/gemsValue"));
            Assert.Equal("0", Text("WindowResources/seedsValue"));
            Assert.Equal("0/s", Text("WindowResources/ipsValue"));
            Assert.Equal("1", Text("WindowResources/levelValue"));
            Assert.Equal("1/12", Text("WindowResources/plantsValue"));
        }

        [Fact]
        public void TheSharedDailyAndSkinItemsShowTheirData()
        {
            Transform parent = Scene.Find("WindowPopups").transform;
            ReferenceType.Longs.GetData<DataLong>("longs.daily").Set(9);
            var reward = (ReferenceRewardUniversal)ReferenceType.RewardsCounter.GetRef<ReferenceRewardCounter>("rewards.counter.daily").Rewards.Items[1];
            UIItems.Prefabs[UIItemType.ItemDailyBonus] = "UI/Items/ItemDailyBonus";
            try
            {
                var day = (Component)UIItemType.ItemDailyBonus.Create(parent, reward, 2);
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
            Assert.True(FarmHost.Scene.Get<RectTransform>(skin, "lockedBG").gameObject.activeSelf);
            Assert.Equal("UI/Icons/Heroes/gardener", FarmHost.Scene.Get<Image>(skin, "skinIcon").sprite.name);
            Assert.False(FarmHost.Scene.Get<RectTransform>(skin, "usedSkinCheckIcon").gameObject.activeSelf);
        }

        private static string Text(Component owner, string field) => FarmHost.Scene.Get<TMPro.TMP_Text>(owner, field).text;
    }
}
