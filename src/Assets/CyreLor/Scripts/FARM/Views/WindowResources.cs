/*
 * Shows the farm header: gold, gems, seeds, opened plants, income per second, level and level
 * progress, and plays icons that fly to these counters. Init subscribes to resource, slot, plant
 * and bonus change events and to the rank system, then draws every value once, so the header is
 * correct before any event fires. Reaction routes UI messages to the animations. Income and
 * experience collection copy the tapped image and tween the copies to a counter, a rank-up
 * refreshes the cached rank, and a silo collection bursts twenty gold icons. The data objects are
 * looked up lazily on first read and then reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyreLor;
using CyreLor.UI;
using CyreLor.FARM;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI.FARM
{
    /// <summary>
    /// Display ligic of resources in Farm/Base page.
    /// </summary>
    public class WindowResources : Window
    {
        [SerializeField] private TextMeshProUGUI goldValue = default;           //TMP value of Gold resource
        [SerializeField] private TextMeshProUGUI ipsValue = default;            //TMP value of IncomePerSecond
        [SerializeField] private TextMeshProUGUI gemsValue = default;           //TMP value of Gems resource
        [SerializeField] private TextMeshProUGUI seedsValue = default;          //TMP value of Seeds resource
        [SerializeField] private Button seedsButton = default;                  //Button open Page SeedsInfo
        [SerializeField] private Button plantsButton = default;                 //Button open Page Crops
        [SerializeField] private Button gemsButton = default;                   //Button open Page Shop with activated gmes page
        [SerializeField] private Button statButton = default;                   //Button open Page Stat
        [SerializeField] private TextMeshProUGUI plantsValue = default;         //TMP value for open plants
        [SerializeField] private TextMeshProUGUI levelValue = default;          //TMP value for current level
        [SerializeField] private Image goldIcon = default;                      //Image for gold icons in animation
        [SerializeField] private Image levelBar = default;                      //Progress bar for level exp
        [SerializeField] private RectTransform goldAnimationParent = default;   //Parent RectTransform for gold animation
        [SerializeField] private RectTransform expAnimationParent = default;    //Parent RectTransform for exp animation
        [Header("Sounds")]
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] private int soundMAC = -1;
        /// <summary>
        /// Mixer sound played as each of the five experience icons arrives.
        /// </summary>
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] private int soundEAC = -1;

        /// <summary>
        /// Seeds resource.
        /// </summary>
        private DataResource Seeds => seeds == null ? seeds = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.seeds") : seeds;
        private DataResource seeds = null;

        /// <summary>
        /// Plants collection.
        /// </summary>
        private DataPlants Plants => plants == null ? plants = ExtensionsBase.GetDatas<DataPlants>(ReferenceType.Plants) : plants;
        private DataPlants plants = null;

        /// <summary>
        /// Gold resource.
        /// </summary>
        private DataResource Gold => gold == null ? gold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold") : gold;
        private DataResource gold = null;

        /// <summary>
        /// Gems resource.
        /// </summary>
        private DataResource Gems => gems == null ? gems = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gems") : gems;
        private DataResource gems = null;

        /// <summary>
        /// Main data of Farm.
        /// </summary>
        private DataFarm Farm => farm == null ? farm = ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm) : farm;
        private DataFarm farm = null;

        /// <summary>
        /// Current rank.
        /// </summary>
        private IRank Rank => rank == null ? rank = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current : rank;
        private IRank rank = null;

        /// <summary>
        /// Format string that the income value is inserted into; it stays empty until Init
        /// translates it.
        /// </summary>
        private string ipsLoc = "";

        /// <summary>
        /// Here we subscribe on all changes needed for updating UI, here create local functions.
        /// </summary>
        override protected void Init()
        {
            // Outside play mode Init returns before base.Init, so no events, listeners or
            // subscriptions are attached in the editor.
            if (!Application.isPlaying)
            {
                return;
            }
            base.Init();
            // Must be translated before the initial UpdateIncomePerSecond call below, which
            // formats into it.
            ipsLoc = "stuff_incomePerSecondShort".Translate();

            // Registers this window with the rank system, whose RankUp message reaches Reaction
            // carrying the new rank.
            ExtensionsBase.AddSubscriber(StaticType.RankSystem, this);

            DataSlotsFarm slots = ExtensionsBase.GetDatas<DataSlotsFarm>(ReferenceType.Slots);
            // Every slot's local bonus, profit and interval changes trigger an income redraw; the
            // cast throws if any item is not a DataSlotFarm.
            for (int i = 0; i < slots.Items.Count; i++)
            {
                ((DataSlotFarm)slots.Items[i]).OnLocalBonusesModChanged += UpdateIncomePerSecond;
                ((DataSlotFarm)slots.Items[i]).OnLocalProfitsModChanged += UpdateIncomePerSecond;
                ((DataSlotFarm)slots.Items[i]).OnLocalIntervalModChanged += UpdateIncomePerSecond;
            }

            //Subscribre on the changes of experience resource
            DataResource exp = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience");
            // A lambda is needed because the event passes no rank; UpdateExp then gets null and
            // keeps the cached rank.
            exp.OnChangedItem += () => UpdateExp();

            //Subscribre on the changes of all resources resource
            DataResources resources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            // Any change in the resource collection redraws all four counters, not only the one
            // that changed.
            resources.OnChangedCollection += UpdateResources;

            //Subscribre on the changes of collection of slots
            DataSlotsFarm slotsfarm = ExtensionsBase.GetDatas<DataSlotsFarm>(ReferenceType.Slots);
            // Income per second depends on slot, global plant, time bonus and permanent bonus
            // data, so each of these change events triggers the same redraw.
            slotsfarm.OnChangedCollection += UpdateIncomePerSecond;

            //Subscribre on the changes of all plants
            DataPlants plantsdata = ExtensionsBase.GetDatas<DataPlants>(ReferenceType.Plants);
            plantsdata.OnProfitGlobalModChanged += UpdateIncomePerSecond;
            plantsdata.OnIntervalGlobalModChanged += UpdateIncomePerSecond;

            //Subscribre on the changes of time bonuses
            DataTimeBonuses timeBonuses = ExtensionsBase.GetDatas<DataTimeBonuses>(ReferenceType.TimeBonuses);
            timeBonuses.OnChangedCollection += UpdateIncomePerSecond;

            //Subscribre on the changes of permanent bonuses
            DataPermanentBonuses permanentBonuses = ExtensionsBase.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);
            permanentBonuses.OnChangedCollection += UpdateIncomePerSecond;

            //Initial build
            UpdateExp();
            UpdateResources();
            UpdateIncomePerSecond();

            /*********Create clicks on buttons & open pages*********/
            seedsButton.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.SeedsInfo));
            plantsButton.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Crops));
            // The extra argument selects the shop tab; WindowShopFarm.AfterShow takes 4 minus it,
            // so 4 opens tab 0.
            gemsButton.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Shop, 4));
            statButton.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Stat));
        }

        /// <summary>
        /// Update experience value.
        /// </summary>
        private void UpdateExp(IRank rank = null)
        {
            // A rank passed by RankUp replaces the cache; with null, the event path, the cached
            // rank is read again.
            if (rank != null)
            {
                this.rank = rank;
            }
            levelValue.SetText(Rank.Level.ToString());
            // Image.fillAmount works in the range 0..1, so Percent is used directly as a fraction
            // of the bar.
            levelBar.fillAmount = Rank.Expa.Percent;
        }

        /// <summary>
        /// Update gold & gems & seeds & planits values.
        /// </summary>
        private void UpdateResources()
        {
            goldValue.SetText(Gold.Value.ToFormatNumberFarm());
            // Gems and seeds pass 3 to the formatter, while gold uses its default.
            gemsValue.SetText(Gems.Value.ToFormatNumberFarm(3));
            // Seeds are rounded first, so a fractional amount is not shown.
            seedsValue.SetText(Math.Round(Seeds.Value).ToFormatNumberFarm(3));
            // Shows opened plants over the total, for example "3/12" with 3 opened out of 12
            // plants.
            plantsValue.SetText(Farm.OpenedPlants + "/" + Plants.Items.Count);
        }

        /// <summary>
        /// Update IncomePerSecond value.
        /// </summary>
        private void UpdateIncomePerSecond()
        {
            // The slot collection is fetched again on every call rather than cached, and its
            // EarningPerSecond is the value shown.
            double ips = ExtensionsBase.GetDatas<DataSlotsFarm>(ReferenceType.Slots).EarningPerSecond;
            ipsValue.SetText(string.Format(ipsLoc, ips.ToFormatNumberFarm()));
        }

        /// <summary>
        /// Here we execute all reaction to events.
        /// </summary>
        override public void Reaction(Message message, params object[] parameters)
        {
            // The base handling runs first; the cases below only add the animations and the rank
            // update.
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.IncomeCollected:
                    // While the sun bonus is active, no coin flies and the tapped image is not
                    // hidden, because only CoinAnimation hides it.
                    if (Farm.IsBonusSunActive)
                    {
                        break;
                    }
                    CoinAnimation(parameters.Get<Image>(0));
                    break;
                case Message.ExpCollected:
                    ExpAnimation(parameters.Get<Image>(0));
                    break;
                case Message.RankUp:
                    // Passes the new rank, so the level and bar show it at once.
                    UpdateExp(parameters.Get<IRank>(0));
                    break;
                case Message.SiloCollect:
                    // The silo button's RectTransform, sent by WindowSiloCollect, is where the
                    // burst starts.
                    SiloAnimation(parameters.Get<RectTransform>(0));
                    break;
            }
        }

        void SiloAnimation(RectTransform rect)
        {
            for (int i = 0; i < 20; i++)
            {
                // The copies are made from goldIcon under the silo rect, keeping world position;
                // the zero scale below keeps each one invisible until its tween starts.
                RectTransform icon = Instantiate(goldIcon.rectTransform, rect, true);
                icon.name = "Silo_" + i;
                icon.localScale = Vector3.zero;
                icon.sizeDelta = new Vector2(80f, 80f);
                // Anchoring at the rect's right middle and shifting -110 on x places the start
                // point 110 units left of that edge.
                icon.anchorMin = new Vector2(1f, 0.5f);
                icon.anchorMax = new Vector2(1f, 0.5f);
                icon.anchoredPosition = new Vector2(-110f, 0f);

                // The target offset has an x of 50..180 in magnitude, with the sign chosen by
                // _50x50(), and a y of 50 plus GetRnd(180), reached in 0.2 s.
                string up = DOTween.To(() => icon.anchoredPosition, x => icon.anchoredPosition = x,
                    new Vector2((ExtensionMethods._50x50() ? -1 : 1) * ExtensionMethods.GetRandom(50, 180), 50 + ExtensionMethods.GetRnd(180)), 0.2f);
                // The delays are staggered 0.05 s per index plus a random part; for example, icon
                // 10 waits 0.5 s plus GetRndF(0.4f, false).
                DOTween.SetDelay(up, 0.05f * i + ExtensionMethods.GetRndF(0.4f, false));
                DOTween.SetEase(up, Ease.OutQuad);
                // The icon becomes visible only when its own tween starts, so waiting icons stay
                // hidden.
                DOTween.OnStart(up, () => icon.localScale = Vector2.one * 1f);
                DOTween.OnComplete(up, () =>
                {
                    // The icon is moved under the gold parent, keeping world position, as the
                    // first sibling so it draws behind. Its anchors are centered, so the zero
                    // target of cp means the parent's center.
                    icon.SetParent(goldAnimationParent, true);
                    icon.transform.SetAsFirstSibling();
                    icon.anchorMin = new Vector2(0.5f, 0.5f);
                    icon.anchorMax = new Vector2(0.5f, 0.5f);
                });

                // The tween reads anchoredPosition through its getter, so it starts from wherever
                // the icon is after the reparent.
                string cp = DOTween.To(() => icon.anchoredPosition, x => icon.anchoredPosition = x, Vector2.zero, 0.8f);
                DOTween.SetEase(cp, Ease.InQuad);
                DOTween.OnComplete(cp, () =>
                {
                    // Each icon destroys itself on arrival and plays the coin sound.
                    Destroy(icon.gameObject);
                    this.Sounds.Play(soundMAC);
                });
                // Both tween ids are handed to CreateSequence. Unlike up, cp has no delay of its
                // own.
                DOTween.CreateSequence(new List<string> { up, cp }, 1);
            }
            // Removes the silo's icons left under the gold parent after 5 s.
            StartCoroutine(ClearSiloAnimation());
        }

        IEnumerator ClearSiloAnimation()
        {
            // The fixed 5 s wait runs from the start of the burst; only icons still present by
            // then are removed.
            yield return new WaitForSeconds(5f);
            for (int i = 0; i < goldAnimationParent.childCount; i++)
            {
                Transform c = goldAnimationParent.GetChild(i);
                // The check skips goldIcon itself in case it sits under the same parent, and
                // matches only the "Silo_" names given at creation.
                if (c != goldIcon.transform && c.name.StartsWith("Silo_"))
                {
                    // Destroy takes effect after the current frame, so childCount and the indices
                    // stay stable during this loop.
                    Destroy(c.gameObject);
                }
            }
        }

        void CoinAnimation(Image image)
        {
            // The tapped image is copied under the gold parent, keeping its world position, so the
            // copy starts exactly over the original.
            RectTransform icon = Instantiate(image, goldAnimationParent, true).rectTransform;
            icon.SetAsFirstSibling();
            // The original is hidden so only the flying copy is seen; nothing here shows it again.
            image.gameObject.SetActive(false);

            // Over 0.8 s the copy eases in toward anchoredPosition zero, then destroys itself and
            // plays the coin sound.
            string move = DOTween.To(() => icon.anchoredPosition, x => icon.anchoredPosition = x, Vector2.zero, 0.8f);
            DOTween.SetEase(move, Ease.InQuad);
            DOTween.OnComplete(move, () =>
            {
                Destroy(icon.gameObject);
                this.Sounds.Play(soundMAC);
            });
        }

        /// <summary>
        /// Bursts five copies of the tapped image out and back to the experience counter. Each copy
        /// gets its own pair of tweens.
        /// </summary>
        void ExpAnimation(Image image)
        {
            List<RectTransform> icons = new List<RectTransform>();
            // Holds the latest tween id; each assignment replaces the previous one.
            string last = "";
            for (int i = 0; i < 5; i++)
            {
                RectTransform icon = Instantiate(image, expAnimationParent, true).rectTransform;
                icons.Add(icon);
                icon.transform.SetAsFirstSibling();
                // Copies are activated explicitly, so they show even if the source image is
                // inactive.
                icon.gameObject.SetActive(true);

                // The burst target is relative to the copy's own start position, with x from
                // GetRnd(200, true) and y from GetRnd(160).
                Vector2 end = icon.anchoredPosition + new Vector2(ExtensionMethods.GetRnd(200, true), ExtensionMethods.GetRnd(160));

                last = DOTween.To(() => icon.anchoredPosition, x => icon.anchoredPosition = x, end, 0.15f);
                DOTween.SetEase(last, Ease.OutQuad);
                DOTween.SetDelay(last, 0.05f * i);

                last = DOTween.To(() => icon.anchoredPosition, x => icon.anchoredPosition = x, Vector2.zero, 1f);
                DOTween.SetEase(last, Ease.InCubic);
                // The return starts 0.15 s later, as the 0.15 s burst ends. For example, copy 2
                // bursts from 0.1 to 0.25 s and returns from 0.25 to 1.25 s.
                DOTween.SetDelay(last, 0.15f + 0.05f * i);
                DOTween.OnComplete(last, () =>
                {
                    Destroy(icon.gameObject);
                    this.Sounds.Play(soundEAC);
                });
            }
        }
    }
}
