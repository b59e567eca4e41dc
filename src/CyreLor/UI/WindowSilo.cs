/*
 * Shows the silo upgrade window. Init loads the silo data, wires the close and upgrade buttons,
 * subscribes UpdateUI to level purchases and creates one item in a row for each level flagged
 * LevelUp. UpdateUI runs on each show and after each purchase: it refreshes the icon, period text,
 * price and requirement, then re-initializes those items in the same order. Upgrade plays a sound
 * and buys with the payer.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI {
    public class WindowSilo: Window {
        [SerializeField] Button btnClose;
        [SerializeField] Button btnUpgrade;
        [SerializeField] TextMeshProUGUI description;
        [SerializeField] TextMeshProUGUI price;
        [SerializeField] TextMeshProUGUI delta;
        [SerializeField] TextMeshProUGUI status;
        [SerializeField] Image iconPrice;
        [SerializeField] Image iconMain;
        [SerializeField] RectTransform levelsParent;
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] int soundUpgrade = -1;
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] int soundLevelUp = -1;
        /// <summary>
        /// Holds one item per LevelUp level, in the order of silos.Items; UpdateUI indexes it by
        /// that order.
        /// </summary>
        List<IUIItemRect> items = new List<IUIItemRect>();
        DataSilos silos; ISoundSettings sss;
        /// <summary>
        /// Fetched on first use from a SoundSettingsSimple on this object and cached.
        /// </summary>
        ISoundSettings SSS {
            get {
                if (sss == null)
                    sss = GetComponent<SoundSettingsSimple>();
                return sss;
            }
        }
        CyreLor.FARM.DataFarm farm;
        /// <summary>
        /// Looked up on first use and cached; UpdateUI reads the rank from it.
        /// </summary>
        CyreLor.FARM.DataFarm Farm {
            get {
                if (farm == null)
                    farm = GetDatas<CyreLor.FARM.DataFarm>(ReferenceType.Farm);
                return farm;
            }
        }
        protected override void Init() {
            base.Init();
            if(!Application.isPlaying)
                return;
            silos = GetDatas<DataSilos>(ReferenceType.Silos);
            silos.OnLevelBought += UpdateUI;
            btnClose.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.Base);
            });
            btnUpgrade.onClick.AddListener(() => {
                Upgrade();
            });
            btnUpgrade.gameObject.SetActive(!silos.MaxLevel);
            int levelUpIndex = -1; IUIItemRect newItem = null;
            for(int i = 0; i < silos.Items.Count; i++) {
                var level = (DataSilo)silos.Items[i];
                if(level.Reference.LevelUp) {
                    levelUpIndex++;
                    newItem = (IUIItemRect)Create(UIItemType.ItemSilo, levelsParent, items.Count, level);
                    // Spacing grows with the index: index 0 sits at x 50, index 1 at 50 + 150 =
                    // 200, index 2 at 50 + 155·2 = 360, all at y -75.
                    newItem.Rect.anchoredPosition = new Vector2(50 + (200 - (11 - levelUpIndex) * 5) * levelUpIndex, -75);
                    items.Add(newItem);
                }
            }
        }
        void UpdateUI() {
            // The icon path ends in the grade plus one, so grade 0 loads "_1". The scale is 0.6
            // plus grade/25, so grade 5 gives 0.8.
            iconMain.sprite = ResourcesLoader.Load<Sprite>(silos.Reference.SiloIconsPath + "_" + (silos.CurrentGrade + 1));
            iconMain.transform.localScale = new Vector3(0.6f + (silos.CurrentGrade / 25f), 0.6f + (silos.CurrentGrade / 25f), 1.0f);
            description.SetText(string.Format(Translate("silo_text"), "<color=#00ff00ff>" + GetTimeString(silos.CurrentSilo.Reference.Period * 60, 2) + "</color>"));
            btnUpgrade.gameObject.SetActive(!silos.MaxLevel);
            if (silos.MaxLevel) {
                delta.SetText("");
                status.SetText(Translate("silo_maxed"));
            } else {
                delta.SetText("+" + GetTimeString(silos.NextSilo.Reference.Delta * 60, 1));
                // The rank must exceed the current level by more than two, and the price must be
                // payable. At level 4 the button needs rank 7 or more, which is the level plus 3
                // shown in the message below.
                btnUpgrade.interactable = Farm.Rank.Current.Level > silos.CurrentLevel + 2 && silos.NextSilo.Reference.Price.Check(Payer, 1);
                if(Farm.Rank.Current.Level <= silos.CurrentLevel + 2)
                    status.SetText(string.Format(Translate("silo_levelRequirement"), silos.CurrentLevel + 3));
                else
                    status.SetText(Translate("silo_readyToUpgrade"));
                price.SetText(silos.NextSilo.Reference.Price.GetAmount(Payer, 1).ToFormatNumberFarm());
                iconPrice.sprite = ResourcesLoader.Load<Sprite>(silos.NextSilo.Reference.Price.Icon);
            }
            int levelUpIndex = -1;
            for (int i = 0; i < silos.Items.Count; i++) {
                var level = (DataSilo)silos.Items[i];
                if (level.Reference.LevelUp) {
                    levelUpIndex++;
                    // Relies on Init having used the same LevelUp filter over the same list, so
                    // this index matches the item created for the level.
                    items[levelUpIndex].Initialize(level, levelUpIndex);
                }
            }
        }
        void Upgrade() {
            // A next level flagged LevelUp gets its own sound. UpdateUI is hooked to OnLevelBought
            // in Init rather than called here.
            Sounds.Play(silos.NextSilo.Reference.LevelUp ? soundLevelUp : soundUpgrade);
            silos.Buy(Payer);
        }
        protected override void AfterShow(params object[] parameters) {
            if(!Application.isPlaying)
                return;
            base.AfterShow(parameters);
            UpdateUI();
        }
    }
}
