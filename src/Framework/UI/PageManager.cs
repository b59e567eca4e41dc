/*
 * Switches the visible windows when a RequestPage message arrives through the UI subscriber list.
 * Scene windows are found by GameObject name. The first served request hides the loading screen
 * and shows the base layer, which this class never hides afterwards. Each request hides the
 * previous page's windows that the new page lacks, records the page, and sends SetPage. It then
 * shows the new page's windows with the parameters that followed the page.
 */
using System.Collections.Generic;
using CyreLor.COMMON;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// What the game asks of its UI.
    /// </summary>
    public interface IUI
    {
        Page CurrentPage { get; }
        Vector2 ReferencedResolution { get; }
    }
}

namespace CyreLor.UI
{
    /// <summary>
    /// Shows the pages: after loading the base layer stays shown, and a page request shows that
    /// page's windows over it, hides those of the page before, and sends SetPage.
    /// </summary>
    public class PageManager : IUI, ISubscriber
    {
        private static readonly string[] baseLayer = { "WindowBackground", "WindowGarden", "WindowResources", "WindowTopRight", "WindowBotLeft", "WindowSun", "WindowPopups" };

        /// <summary>
        /// The windows (by object name) of each page served here; Base, Plant and Sun show none
        /// over the base layer.
        /// </summary>
        private static readonly Dictionary<Page, string[]> pages = new Dictionary<Page, string[]>
        {
            { Page.Base, new string[0] },
            { Page.Plant, new string[0] },
            { Page.Sun, new string[0] },
            { Page.Harvest, new[] { "WindowMarketNextSeason" } },
            { Page.NextSeason, new[] { "WindowMarketNextSeason" } },
            { Page.Market, new[] { "WindowMarket" } },
            { Page.NextSeasonBonus, new[] { "WindowNewSeasonBonus" } },
            { Page.Shop, new[] { "WindowShopFarm" } },
            { Page.PurchaseConfirm, new[] { "WindowPurchaseConfirm" } },
            { Page.Crops, new[] { "WindowCrops" } },
            { Page.LootBoxesInfo, new[] { "WindowLootBoxesInfo" } },
            { Page.PickPlant, new[] { "WindowPickPlant" } },
            { Page.SeedsInfo, new[] { "WindowSeedsInfo" } },
            { Page.Stat, new[] { "WindowStat" } },
            { Page.Settings, new[] { "WindowSettingsFarm" } },
            { Page.Language, new[] { "WindowLanguage" } },
            { Page.DailyBonus, new[] { "WindowDaily" } },
            { Page.Silo, new[] { "WindowSilo" } },
            { Page.SiloCollect, new[] { "WindowSiloCollect" } },
            { Page.SiloReceived, new[] { "WindowSiloReceive" } },
            { Page.BonusSun, new[] { "WindowBonusSun" } },
            { Page.SunResult, new[] { "WindowSunResult" } },
            { Page.BonusCloud, new[] { "WindowBonusCloud" } },
            { Page.IdleResult, new[] { "WindowIdleResult" } },
            { Page.AdsError, new[] { "WindowAdsError" } },
            { Page.Tutorial, new[] { "WindowTutorial" } }
        };

        /// <summary>
        /// Keyed by GameObject name; a later window with the same name replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Window> windows = new Dictionary<string, Window>();
        private readonly WindowLoadingScreen loadingScreen;
        /// <summary>
        /// The current page's windows, which the next request hides unless the new page also lists
        /// them.
        /// </summary>
        private List<Window> shown = new List<Window>();
        /// <summary>
        /// Set by the first served request so that the loading screen is hidden and the base layer
        /// shown only once.
        /// </summary>
        private bool baseShown;

        public Page CurrentPage { get; private set; } = Page.Base;

        public Vector2 ReferencedResolution => new Vector2(1080, 1920);

        public string Description { get; set; }

        public PageManager(IEnumerable<Window> sceneWindows, WindowLoadingScreen loadingScreen)
        {
            foreach (Window window in sceneWindows)
            {
                windows[window.gameObject.name] = window;
            }
            this.loadingScreen = loadingScreen;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        public void Reaction(Message message, params object[] parameters)
        {
            // Other messages, and a RequestPage whose first parameter is not a Page, are ignored.
            if (message != Message.RequestPage || parameters.Length == 0 || !(parameters[0] is Page page))
            {
                return;
            }
            // An unlisted page is logged and dropped, leaving the shown windows and CurrentPage
            // unchanged.
            if (!pages.TryGetValue(page, out string[] names))
            {
                Debug.LogFormat("Page {0} is not served in the farm; the page stays {1}", page, CurrentPage);
                return;
            }

            // Everything after the page goes to the page's windows; e.g. (Page.Shop, item) shows
            // WindowShopFarm with [item], and a bare page gives an empty array.
            var extra = new object[parameters.Length - 1];
            System.Array.Copy(parameters, 1, extra, 0, extra.Length);

            if (!baseShown)
            {
                baseShown = true;
                loadingScreen?.Hide();
                foreach (string name in baseLayer)
                {
                    Find(name)?.Show(new object[0]);
                }
            }

            // Names with no window in the scene are skipped, so a page may show fewer windows than
            // it lists.
            var next = new List<Window>();
            foreach (string name in names)
            {
                Window window = Find(name);
                if (window != null)
                {
                    next.Add(window);
                }
            }
            foreach (Window window in shown)
            {
                // A window on both pages, such as WindowMarketNextSeason between Harvest and
                // NextSeason, stays active and is shown again, so its AfterShow runs with the new
                // parameters.
                if (!next.Contains(window))
                {
                    window.Hide();
                }
            }
            shown = next;
            CurrentPage = page;
            // SetPage is sent after CurrentPage is updated and before the new windows are shown.
            StaticType.UI.Reaction(Message.SetPage, page);
            foreach (Window window in next)
            {
                window.Show(extra);
            }
        }

        private Window Find(string name)
        {
            return windows.TryGetValue(name, out Window window) ? window : null;
        }
    }
}
