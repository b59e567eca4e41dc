/*
 * Tests of the sun and rain time bonuses and of their ad price, played through the UI with the
 * taps and simulated time that FarmTest provides. Each test opens a bonus window and takes the
 * bonus. It then ends the bonus early by writing the current time into the bonus's endTime field
 * through FarmHost.Scene.Set. Finally it checks the slot income, the page, the texts and the
 * sounds that follow. The no-ads test sets FARM_NO_ADS, and FarmTest's constructor clears it again
 * before each test.
 */
using System;
using System.Linq;
using CyreLor;
using CyreLor.FARM;
using UnityEngine;
using Xunit;

namespace FarmTests
{
    public class BonusTests : FarmTest
    {
        /// <summary>
        /// Looks up a bonus's data by its reference id in the TimeBonuses collection.
        /// </summary>
        private static DataTimeBonus Bonus(string id) => ReferenceType.TimeBonuses.GetData<DataTimeBonus>(id);

        /// <summary>
        /// The bonus's saved end comes now, as if its time had passed.
        /// </summary>
        private void Ends(string id)
        {
            // With endTime set to now, 0.1 s of play is enough for the game to treat the bonus as
            // run out, without waiting out its whole period.
            FarmHost.Scene.Set(Bonus(id), "endTime", ExtensionMethods.CurrentTime());
            Scene.Run(0.1f);
        }

        [Fact]
        public void TheSunDoublesReadyIncomeAndSpeedsTheFarmForItsPeriod()
        {
            Plant(0);
            // 1.1 s covers one income interval of 1 s with some margin, so one unit is ready
            // before the sun is taken.
            Scene.Run(1.1f);
            Tap("WindowSun/btnSun");
            Assert.Equal(Page.BonusSun, Scene.Page);
            Assert.Equal("The sun speeds everything up for 02:00", Text("WindowBonusSun/period"));

            Tap("WindowBonusSun/btnAction");
            Assert.Equal(Page.Sun, Scene.Page);
            // The sun doubles the one ready unit to 2 and cuts the interval from 1 s to a third of
            // a second.
            Assert.Equal(2, SlotData(0).IncomeReady);
            Assert.Equal(1 / 3d, SlotData(0).IncomeInterval, 6);
            Tap(Slot(0));
            Scene.Run(0.5f);
            Assert.Equal(1, SlotData(0).IncomeReady);

            Ends("timeBonuses.sun");
            Assert.Equal(Page.SunResult, Scene.Page);
            Assert.Equal(1, SlotData(0).IncomeInterval);
            // Ending the sun halves what is ready, so the 1 unit left after the tap becomes 0.5,
            // and the interval returns to 1 s.
            Assert.Equal(0.5, SlotData(0).IncomeReady);
            Scene.Run(3);
            Assert.Equal("2", Text("WindowSunResult/val"));
        }

        [Fact]
        public void ASunTakenBeforeARestartStillEnds()
        {
            Plant(0);
            Scene.Run(1.1f);
            Tap("WindowSun/btnSun");
            Tap("WindowBonusSun/btnAction");
            // Restart quits and starts on the saved profile, so the sun can end afterwards only if
            // its endTime comes back from the save.
            Restart();
            // Read after the restart, because starting runs frames until the game is loaded; the
            // end of the sun then halves exactly this value.
            double ready = SlotData(0).IncomeReady;

            Ends("timeBonuses.sun");
            Assert.Equal(Page.SunResult, Scene.Page);
            Assert.Equal(ready / 2, SlotData(0).IncomeReady);
        }

        [Fact]
        public void TheRainDoublesTheIncomeWhileItLasts()
        {
            Plant(0);
            // Automation makes the slot earn without taps, which is why the income per second
            // reads 1/s.
            SlotData(0).SetAutomation(true);
            Assert.Equal("1/s", Text("WindowResources/ipsValue"));
            Assert.Equal(1, Playing("ambient"));
            Tap("WindowTopRight/btnCloud");
            Assert.Equal(Page.BonusCloud, Scene.Page);
            Assert.Equal("Rain", Text("WindowBonusCloud/title"));

            Tap("WindowBonusCloud/btnAction");
            Assert.Equal(Page.Base, Scene.Page);
            Assert.Equal("2X", Text("WindowTopRight/cloudTimeIcon/cloudValue"));
            // Either text is accepted, because the 0.2 s that Tap runs may already have crossed
            // into the next second.
            Assert.Matches("^(5:00|4:59)$", Text("WindowTopRight/cloudTimeIcon/cloudTime"));
            Assert.Equal("2/s", Text("WindowResources/ipsValue"));
            Assert.Equal(1, Playing("rain"));
            Assert.Equal(0, Playing("ambient"));

            Tap("WindowTopRight/btnCloud");
            Assert.Equal("It is raining", Text("WindowBonusCloud/title"));
            // An end 30 s away is enough, after 0.1 s of play, to switch the cloud window's title
            // to its ending text.
            FarmHost.Scene.Set(Bonus("timeBonuses.rain"), "endTime", ExtensionMethods.CurrentTime() + 30);
            Scene.Run(0.1f);
            Assert.Equal("The rain is ending", Text("WindowBonusCloud/title"));
            Ends("timeBonuses.rain");
            // Once the rain has ended, its value and timer are hidden, the income returns to 1/s
            // and the ambient sound replaces the rain.
            Assert.False(Scene.Find("WindowTopRight/cloudTimeIcon/cloudValue").activeInHierarchy);
            Assert.False(Scene.Find("WindowTopRight/cloudTimeIcon/cloudTime").activeInHierarchy);
            Assert.Equal("1/s", Text("WindowResources/ipsValue"));
            Assert.Equal(1, Playing("ambient"));
            Assert.Equal(0, Playing("rain"));
        }

        [Fact]
        public void WithNoAdAnAdPriceLeadsToTheAdsError()
        {
            // Makes ads unavailable, so the ad price of the sun leads to the ads error page
            // instead of the bonus.
            Environment.SetEnvironmentVariable("FARM_NO_ADS", "1");
            Tap("WindowSun/btnSun");
            Tap("WindowBonusSun/btnAction");
            Assert.Equal(Page.AdsError, Scene.Page);
            Assert.Equal(0, ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.sun").Left.current);

            Tap("WindowAdsError/btnAction");
            Assert.Equal(Page.Base, Scene.Page);
        }
    }
}
