/*
 * Builds the garden's slot views and passes mode changes on to them. Init applies the same
 * screen-height scaling as the background. It then creates one item slot for each farm slot data,
 * in the order of each slot reference's Order, places it at the reference's Position, and keeps it
 * in a list. Reaction passes GardenModeChanged and GardenPCMModeChanged values to every slot in
 * that list.
 */
using CyreLor;
using CyreLor.FARM;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
	public class WindowGarden : Window
	{
		[SerializeField]
		private RectTransform slotsParent;
		[SerializeField]
		private Vector2 elementsSpacing = Vector2.zero;

		/// <summary>
		/// Filled once in Init and walked by Reaction for each mode change.
		/// </summary>
		private List<IItemSlot> slots = new List<IItemSlot>();

		protected override void Init()
		{
			if (!Application.isPlaying) return;
			base.Init();

			if ((UI.ReferencedResolution.x / UI.ReferencedResolution.y) / (Screen.width / Screen.height) > Mathf.Epsilon)
			{
				float needScale = 1f;
				float factor = UI.ReferencedResolution.x / Screen.width;
				int extendFactor = (int)(GetDatas<DataFarm>(ReferenceType.Farm).Reference.BackgroundSize.y - UI.ReferencedResolution.y);
				needScale = Screen.height / (UI.ReferencedResolution.y / factor + extendFactor / factor);
				needScale = Mathf.Max(needScale, 1f);
				transform.localScale = new Vector3(needScale, needScale, 1);
			}

			// This local named slots hides the field, which is reached below as this.slots.
			DataSlotsFarm slots = GetDatas<DataSlotsFarm>(ReferenceType.Slots);

			List<Data> items = new List<Data>();
			items.AddRange(slots.Items);
			// Sorting by Order fixes the creation order and so the order of the slots list.
			items = items.OrderBy(x => ((DataSlotFarm)x).Reference.Order).ToList();

			for (int i = 0; i < items.Count; i++)
			{
				IItemSlot slot = (IItemSlot)ExtensionMethods.Create(UIItemType.ItemSlot, slotsParent, items[i]);
				slot.Rect.anchoredPosition = ((ReferenceSlotFarm)items[i].Reference).Position;
				this.slots.Add(slot);
			}
		}

		public override void Reaction(Message message, params object[] parameters)
		{
			base.Reaction(message, parameters);

			switch (message)
			{
				case Message.GardenModeChanged:
					for (int i = 0; i < slots.Count; i++)
						slots[i].ChangeMode(parameters.Get<GardenMode>(0));
					break;
				case Message.GardenPCMModeChanged:
					for (int i = 0; i < slots.Count; i++)
						slots[i].ChangePCMMode(parameters.Get<PlantCountMode>(0));
					break;
			}
		}
	}
}
