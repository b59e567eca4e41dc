using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// An item a window makes from a prefab (ExtensionMethods.Create).
    /// </summary>
    public interface IUIItem
    {
        int ID { get; set; }
        UIItemType ItemType { get; }
        void Initialize(params object[] parameters);
        void Move(int index);
        void DestroySelf();
    }

    public interface IUIItemRect : IUIItem
    {
        RectTransform Rect { get; }
    }

    /// <summary>
    /// A slot of the garden.
    /// </summary>
    public interface IItemSlot : IUIItemRect, ISubscriber
    {
        void ChangeMode(GardenMode mode);
        void ChangePCMMode(PlantCountMode mode);
    }

    /// <summary>
    /// The prefab each item type is made from. In the farm, the daily bonus is the farm's own
    /// ItemDaily, and a slot is an ItemSlot whatever it reports.
    /// </summary>
    public static class UIItems
    {
        public static readonly Dictionary<UIItemType, string> Prefabs = new Dictionary<UIItemType, string>
        {
            { UIItemType.ItemShop, "UI/Items/ItemShop" },
            { UIItemType.ItemSilo, "UI/Items/ItemSilo" },
            { UIItemType.ItemPlant, "UI/Items/ItemSlot" },
            { UIItemType.ItemSlot, "UI/Items/ItemSlot" },
            { UIItemType.ItemDailyBonus, "UI/Items/ItemDaily" },
            { UIItemType.ItemLevelSkin, "UI/Items/ItemLevelSkin" },
            { UIItemType.ItemCropsLevel, "UI/Items/ItemCropsLevel" },
            { UIItemType.ItemPickPlant, "UI/Items/ItemPickPlant" },
            { UIItemType.ItemPopup, "UI/Items/ItemPopup" }
        };
    }

    /// <summary>
    /// Loads art by path.
    /// </summary>
    public static class ResourcesLoader
    {
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }
    }

    /// <summary>
    /// A reference to one data item, set in the scene.
    /// </summary>
    [Serializable]
    public class ReferenceGetter
    {
        [SerializeField] private ReferenceType type;
        [SerializeField] private string id;

        public ReferenceGetter()
        {
        }

        public ReferenceGetter(ReferenceType type, string id)
        {
            this.type = type;
            this.id = id;
        }

        public T GetData<T>() where T : class
        {
            return type.GetData<T>(id);
        }
    }

    /// <summary>
    /// A plant image of a planted slot, with its shadow.
    /// </summary>
    public class PlantPair : MonoBehaviour
    {
        public RectTransform Rect => (RectTransform)transform;
    }

    /// <summary>
    /// The plant images of a planted slot; each flies to the cart on a harvest tap.
    /// </summary>
    [Serializable]
    public class SlotAnimations
    {
        [SerializeField] private RectTransform parent;
        [SerializeField] private int count = 3;

        public List<PlantPair> Items { get; } = new List<PlantPair>();

        /// <summary>
        /// Grows the plant's images in place of any before.
        /// </summary>
        public void PlantImages(DataPlant plant)
        {
            foreach (PlantPair pair in Items)
            {
                UnityEngine.Object.Destroy(pair.gameObject);
            }
            Items.Clear();
            for (int i = 0; i < count; i++)
            {
                var pair = new GameObject("PlantPair_" + i);
                pair.transform.SetParent(parent, false);
                pair.AddComponent<Image>().sprite = ResourcesLoader.Load<Sprite>(plant.Reference.Icon.Replace("icon", "shadow"));
                var image = new GameObject("Plant");
                image.transform.SetParent(pair.transform, false);
                image.AddComponent<Image>().sprite = ResourcesLoader.Load<Sprite>(plant.Reference.Icon);
                Items.Add(pair.AddComponent<PlantPair>());
            }
        }
    }
}
