/*
 * Fills the statistics window each time it is shown. The subtitle takes a per-level localized
 * title when one exists. Each configured key sets its label by translation and its value from
 * rank, resource, farm or loot-box data, and rows past the key count are hidden.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI {
    public class WindowStat: Window {
        /// <summary>
        /// Indexed in step with keys, so labels and values need at least keys.Count entries.
        /// </summary>
        [SerializeField] List<TextMeshProUGUI> labels = new List<TextMeshProUGUI>();
        [SerializeField] List<TextMeshProUGUI> values = new List<TextMeshProUGUI>();
        [SerializeField] List<Image> icons = new List<Image>();
        [SerializeField] List<string> keys = new List<string>();
        [SerializeField] Button btnClose;
        [SerializeField] TextMeshProUGUI subtitle;
        protected override void Init() {
            base.Init();
            if(!Application.isPlaying)
                return;
            btnClose.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.Base);
            });
        }
        /// <summary>
        /// Everything is skipped outside play mode, before base.AfterShow runs.
        /// </summary>
        protected override void AfterShow(params object[] parameters) {
            if(!Application.isPlaying)
                return;
            base.AfterShow(parameters);
            string tempLevelText = "";
            // A key made of "playerLevel_" plus the level, such as "playerLevel_5", is tried
            // first; if it does not localize, the level is put into the "stuff_level" text.
            if(!Instance<ILocalization>(StaticType.Localization).TryLocalize("playerLevel_" + Instance<IRankSystem>(StaticType.RankSystem).Current.Level, out tempLevelText)) {
                tempLevelText = string.Format(Translate("stuff_level"), Instance<IRankSystem>(StaticType.RankSystem).Current.Level);
            }
            subtitle.SetText(tempLevelText);
            for(int i = 0; i < keys.Count; i++) {
                labels[i].SetText(Translate(keys[i]));
                // Keys without a case still get their label translated but leave their value text
                // as it was.
                switch (keys[i]) {
                    case "stat_level": values[i].SetText(Instance<IRankSystem>(StaticType.RankSystem).Current.Level.ToString()); break;
                    case "stat_exp": values[i].SetText(GetData<DataResource>(ReferenceType.Resources, "resources.experience").Value.ToString()); break;
                    case "stat_harvested": values[i].SetText(GetDatas<CyreLor.FARM.DataFarm>(ReferenceType.Farm).HarvestedTimes.ToString()); break;
                    case "stat_totalGold": values[i].SetText(GetData<DataResource>(ReferenceType.Resources, "resources.gold.total").Value.ToFormatNumberFarm(4)); break;
                    case "stat_totalSeeds": values[i].SetText(GetData<DataResource>(ReferenceType.Resources, "resources.seeds.total").Value.ToFormatNumberFarm(4)); break;
                    case "stat_quests": values[i].SetText("0"); break;
                    case "stat_swipes": values[i].SetText(GetDatas<CyreLor.FARM.DataFarm>(ReferenceType.Farm).TotalSwipes.ToString()); break;
                    case "stat_gifts_sent": values[i].SetText("0"); break;
                    case "stat_gifts_opened": values[i].SetText("0"); break;
                    // The stored value is cast to int and divided by 3600, dropping the remainder:
                    // 7300 gives 2.
                    case "stat_hours": values[i].SetText(((int)GetData<DataResource>(ReferenceType.Resources, "resources.time").Value / 3600).ToString()); break;
                    case "stat_plants": values[i].SetText(GetDatas<CyreLor.FARM.DataFarm>(ReferenceType.Farm).OpenedPlants.ToString()); break;
                    case "stat_lootBoxes": values[i].SetText(GetDatas<CyreLor.FARM.DataLootBoxesFarm>(ReferenceType.LootBox).Total.ToString()); break;
                }
            }
            // Only the extra labels are hidden; value texts and icons are left alone.
            for(int i = keys.Count; i < labels.Count; i++)
                labels[i].gameObject.SetActive(false);
        }
    }
}
