/*
 * Loot-box odds sheet: shows a localized rarity name per row and, for the common and golden boxes,
 * the weight of each of the first four reward entries. Rows are matched by index, so row i of each
 * text list stands for rarity i and reward entry i. Everything is read again on each show.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowLootBoxesInfo : Window
    {
        private enum Rare
        {
            Common,
            Uncommon,
            Rare,
            Legendary
        }

        [SerializeField] private List<TextMeshProUGUI> commonTexts = new List<TextMeshProUGUI>();
        [SerializeField] private List<TextMeshProUGUI> goldenTexts = new List<TextMeshProUGUI>();
        [SerializeField] private List<TextMeshProUGUI> commonValues = new List<TextMeshProUGUI>();
        [SerializeField] private List<TextMeshProUGUI> goldenValues = new List<TextMeshProUGUI>();
        [SerializeField] private ReferenceGetter lootBoxCommon;
        [SerializeField] private ReferenceGetter lootBoxGolden;

        protected override void AfterShow(params object[] parameters)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            base.AfterShow(parameters);

            // goldenTexts is indexed with commonTexts' count, so it needs at least as many
            // entries.
            for (int i = 0; i < commonTexts.Count; i++)
            {
                commonTexts[i].SetText(("plantRarity_" + i).Translate());
                goldenTexts[i].SetText(("plantRarity_" + i).Translate());
            }

            // Reward entries 0–3 of each box are cast to weighted rewards, so each box must list
            // at least four, in rarity order.
            List<ReferenceRewardWeight> weights = new List<ReferenceRewardWeight>();
            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.common").Rewards.Items[0]);

            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.common").Rewards.Items[1]);

            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.common").Rewards.Items[2]);

            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.common").Rewards.Items[3]);

            for (int i = 0; i < commonValues.Count; i++)
            {
                // The weight is printed unchanged with a percent sign added; nothing here scales
                // it.
                commonValues[i].SetText(weights[i].Weight.ToString() + "%");
            }


            weights.Clear();
            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.golden").Rewards.Items[0]);

            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.golden").Rewards.Items[1]);

            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.golden").Rewards.Items[2]);

            weights.Add((ReferenceRewardWeight)ReferenceType.LootBox.GetRef<
                ReferenceLootBox>("lootBox.golden").Rewards.Items[3]);

            for (int i = 0; i < goldenValues.Count; i++)
            {
                goldenValues[i].SetText(weights[i].Weight.ToString() + "%");
            }
        }
    }
}
