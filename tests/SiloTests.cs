/*
 * Checks the silo through the scene. The first test brings up the silo offer with 500 experience,
 * accepts it, then restarts from a save whose silo savedAt entry is moved back by 1000 and
 * collects the idle profit. The second test reads the upgrade window's texts, buys one level and
 * checks the player level a higher silo level demands.
 */
using System.Collections.Generic;
using CyreLor;
using CyreLor.FARM;
using Xunit;

namespace FarmTests
{
    public class SiloTests : FarmTest
    {
        [Fact]
        public void TheSiloIsOfferedFillsWhileAwayAndIsCollected()
        {
            Resource("resources.experience").Set(500);
            Scene.Run(6.5f);
            // 500 experience and 6.5 seconds of play bring up the silo offer; accepting it returns
            // to the base page and marks it received.
            Assert.Equal(Page.SiloReceived, Scene.Page);
            Tap("WindowSiloReceive/btnAction");
            Assert.Equal(Page.Base, Scene.Page);
            Assert.True(ReferenceType.Silos.GetDatas<DataSilos>().SiloReceived);

            Plant(0);
            SlotData(0).SetAutomation(true);
            RestartWithSave(save => Earlier((Dictionary<string, object>)save["silos"], "savedAt", 1000));
            double profit = ReferenceType.Silos.GetDatas<DataSilos>().IdleProfit;
            // With slot 0 automated, the shifted save yields an idle profit of 1000, checked to
            // whole units.
            Assert.Equal(1000, profit, 0);
            Assert.True(Scene.Find("WindowBackground/siloMoneyIcon").activeSelf);

            double gold = Resource("resources.gold").Value;
            Tap("WindowBackground/btnSilo");
            Assert.Equal(Page.SiloCollect, Scene.Page);
            // The collect window shows the profit in the farm number format, and collecting adds
            // exactly that profit to gold.
            Assert.Equal(profit.ToFormatNumberFarm(3), Text("WindowSiloCollect/val"));
            Tap("WindowSiloCollect/btnCollect");
            Assert.Equal(gold + profit, Resource("resources.gold").Value, 3);
            Assert.False(Scene.Find("WindowBackground/siloMoneyIcon").activeSelf);
        }

        [Fact]
        public void WithNothingToCollectTheSiloOffersItsUpgrade()
        {
            Resource("resources.experience").Set(500);
            Scene.Run(6.5f);
            Tap("WindowSiloReceive/btnAction");
            Resource("resources.gold").Set(10000);

            Tap("WindowBackground/btnSilo");
            Assert.Equal(Page.Silo, Scene.Page);
            // At the first level the silo holds one hour of income, an upgrade adds 30 minutes and
            // costs 5K.
            Assert.Equal("The silo keeps <color=#00ff00ff>1h</color> of income", Text("WindowSilo/description"));
            Assert.Equal("+30m", Text("WindowSilo/delta"));
            Assert.Equal("5K", Text("WindowSilo/price"));
            Assert.Equal("Ready to upgrade", Text("WindowSilo/status"));

            Tap("WindowSilo/btnUpgrade");
            Assert.Equal(1, ReferenceType.Silos.GetDatas<DataSilos>().CurrentLevel);
            // After the upgrade 5000 gold remains and the next level costs 50K, so the button is
            // disabled.
            Assert.Equal(5000, Resource("resources.gold").Value);
            Assert.Equal("50K", Text("WindowSilo/price"));
            Assert.False(Scene.Find("WindowSilo/btnUpgrade").GetComponent<UnityEngine.UI.Button>().interactable);

            // A save at silo level 3, stored as a long, needs player level 6 for the next upgrade.
            RestartWithSave(save => ((Dictionary<string, object>)save["silos"])["level"] = 3L);
            Tap("WindowBackground/btnSilo");
            Assert.Equal("Needs level 6", Text("WindowSilo/status"));
        }
    }
}
