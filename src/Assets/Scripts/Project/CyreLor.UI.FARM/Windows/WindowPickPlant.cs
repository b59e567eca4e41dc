/*
 * Lists the plants that can be planted in a chosen farm slot. AfterShow takes the slot from
 * parameter 0 and destroys the items made by the previous show. It then keeps the plants whose
 * group equals the slot's group and creates one pick item for each of them, padding with empty
 * items up to at least six. The title names a rarity derived from the group, coloured with that
 * rarity's configured colour.
 */
using CyreLor.FARM;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
    public class WindowPickPlant : WindowFarm
    {
        [SerializeField] private RectTransform itemsParent;
        [SerializeField] private Button btnClose;
        [SerializeField] private TextMeshProUGUI title;

        private int group;
        /// <summary>
        /// Items created by the last show; Clear empties this list together with the children of
        /// itemsParent.
        /// </summary>
        private readonly List<IUIItem> slots = new List<IUIItem>();

        protected override void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.Init();

            btnClose.onClick.AddListener(() => { ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base); });
        }

        private void Clear()
        {
            // Unity's Destroy takes effect at the end of the frame, so the old children still
            // exist while the new items are being added.
            foreach (Transform item in itemsParent)
            {
                Destroy(item.gameObject);
            }
            slots.Clear();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow();

            Clear();

            group = parameters.Get<DataSlotFarm>(0).Reference.Group;
            List<DataPlant> plants = new List<DataPlant>();
            DataPlants data = ExtensionsBase.GetDatas<DataPlants>(ReferenceType.Plants);
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (((DataPlant)data.Items[i]).Reference.Group == group)
                {
                    plants.Add((DataPlant)data.Items[i]);
                }
            }

            // Example: two matching plants give six items, four of them created with null plant
            // data as placeholders; eight matching plants give eight items.
            for (int i = 0; i < Mathf.Max(6, plants.Count); i++)
            {
                IUIItem item = ExtensionMethods.Create(UIItemType.ItemPickPlant, itemsParent, i < plants.Count ? plants[i] : null, parameters.Get<DataSlotFarm>(0), Page.PickPlant, itemsParent.GetComponent<GridLayoutGroup>().cellSize);
                slots.Add(item);
            }

            // Groups 0 to 2 map to rarity 0, 3 to 5 to rarity 1, 6 and 7 to rarity 2, and 8 or
            // higher to rarity 3. The result indexes plantRaritiesColors and the rarity key.
            int rarity = group < 3 ? 0 : group < 6 ? 1 : group < 8 ? 2 : 3;
            // The translated rarity name is wrapped with its colour as hex, lowercased, and then
            // inserted into the translated title format.
            title.SetText(string.Format("pickPlant_title".Translate(), ("plantRarity_" + rarity).Translate().FormatString("color:" + ExtensionMethods.ToHex(Farm.Plants.Reference.plantRaritiesColors[rarity])).ToLower()));
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
        }
    }
}
