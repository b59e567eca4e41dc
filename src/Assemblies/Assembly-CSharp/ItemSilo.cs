/*
 * Shows one silo tier as an icon whose sprite, colour and size depend on the tier index given to
 * Initialize. Tiers up to the current silo grade are tinted white; other tiers keep their prefab
 * colours.
 */
using System;
using CyreLor.FARM;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
    public class ItemSilo : UIBase, IUIItemRect
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Image checker;

        private RectTransform rect;

        public UIItemType ItemType => UIItemType.ItemSilo;

        public int ID { get; set; }

        public RectTransform Rect
        {
            get
            {
                if (rect == null)
                {
                    rect = GetComponent<RectTransform>();
                }
                return rect;
            }
        }

        public void DestroySelf()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            DataSilos datas = ExtensionsBase.GetDatas<DataSilos>(ReferenceType.Silos);
            int index = parameters.Int();
            // Only reached tiers are recoloured; nothing resets the colours for a higher index.
            if (datas.CurrentGrade >= index)
            {
                icon.color = Color.white;
                checker.color = Color.white.SetAlpha(1f);
            }
            // Sprite names are one-based: index 0 loads the path suffixed "_1".
            icon.sprite = ResourcesLoader.Load<Sprite>(datas.Reference.SiloIconsPath + "_" + (index + 1));
            // Scale grows by 0.04 per tier: index 0 gives 0.6, index 5 gives 0.8 and index 10
            // gives 1.0.
            transform.localScale = new Vector3(0.6f + index / 25f, 0.6f + index / 25f, 1f);
        }

        public void Move(int index)
        {
        }
    }
}
