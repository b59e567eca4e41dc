/*
 * Draws one plant tile for the plant-picking page and the crops page, reading plant state from
 * DataPlant and colors from the plants reference. Initialize stores the page, slot and plant, then
 * calls UpdateUI, which reuses or builds a square grid of part tiles and separator lines sized
 * from PartsCount. On the crops page the tile either plays a one-part upgrade animation or
 * subscribes UpdateUI to the plant's OnPartUnlocked event, which DestroySelf unsubscribes. Clicks
 * act only on the picking page, where they assign the plant to the slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
    public class ItemPickPlant : UIBase, IUIItemRect
    {
        #region Fields Holders

        [SerializeField] private RectTransform fullLock;
        [SerializeField] private RectTransform lockTL;
        [SerializeField] private RectTransform lockTR;
        [SerializeField] private RectTransform lockBL;
        [SerializeField] private RectTransform lockBR;

        [SerializeField] private RectTransform partBgr;
        [SerializeField] private RectTransform bgrPartsParent;
        [SerializeField] private RectTransform linesParent;

        [SerializeField] private Image inner;
        [SerializeField] private Image border;
        [SerializeField] private RectTransform lineV;
        [SerializeField] private RectTransform lineH;

        [SerializeField] private TMPro.TextMeshProUGUI fullLockText;

        [SerializeField] private Image icon;
        [SerializeField] private Button button;

        [SerializeField] private RectTransform profitBonus;
        [SerializeField] private TMPro.TextMeshProUGUI profitBonusText;

        [SerializeField] private TMPro.TextMeshProUGUI countText;

        #endregion

        #region Fields

        private bool collectionMode;

        private DataPlant dataPlant;
        private DataPlants dataPlants;
        private CyreLor.FARM.DataSlotFarm dataSlot;
        
        private List<RectTransform> parts = new List<RectTransform>();
        private List<RectTransform> linesV = new List<RectTransform>();
        private List<RectTransform> linesH = new List<RectTransform>();

        private Page page;

        private RectTransform rect;

        #endregion


        #region Properties

        public int ID { get => 0; set { } }
        public UIItemType ItemType => UIItemType.ItemPickPlant;
        public RectTransform Rect { get { if (rect == null) rect = GetComponent<RectTransform>(); return rect; } }

        #endregion


        #region Methods

        public void DestroySelf()
        {
            // Unsubscribing first keeps the plant's OnPartUnlocked event from calling UpdateUI on
            // this destroyed item; a null dataPlant means nothing was subscribed.
            if (dataPlant != null)
            {
                dataPlant.OnPartUnlocked -= UpdateUI;
            }

            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            page = parameters.Get<Page>(0);
            dataPlants = ExtensionsBase.GetDatas<DataPlants>(ReferenceType.Plants);
            collectionMode = parameters.Get<bool>(0);
            dataSlot = parameters.Get<CyreLor.FARM.DataSlotFarm>(0);
            dataPlant = parameters.Get<DataPlant>(0);

            // Only the picking page takes its size from a Vector2 parameter; other pages keep the
            // prefab size.
            if (page == Page.PickPlant)
            {
                Rect.sizeDelta = parameters.Get<Vector2>(0);
            }

            UpdateUI();

            // Without a plant, only the random lock caption is set, and neither a click listener
            // nor an event subscription is added.
            if (dataPlant == null) return;

            button.onClick.AddListener(OnClick);

            switch (page)
            {
                case Page.Crops:

                    // This is the same Get<bool>(0) call that set collectionMode: true animates
                    // one part upgrade now, while false keeps the tile updated through the unlock
                    // event.
                    if (parameters.Get<bool>(0))
                    {
                        AnimatePart();
                    }
                    else
                    {
                        dataPlant.OnPartUnlocked += UpdateUI;
                    }
                    break;
            }
        }

        private void AnimatePart()
        {
            // The part index comes from the plant, and the coroutine uses it both to pick what to
            // animate and for UpgradeAt.
            int part = dataPlant.GetRandomUpgradable();

            StartCoroutine(AnimatePartCoroutine(part));
        }

        private IEnumerator AnimatePartCoroutine(int part)
        {
            // The plant data changes only after this delay, at UpgradeAt, so the tween starts from
            // the old state.
            yield return new WaitForSeconds(0.2f);

            RectTransform image = null;

            // At level -1 the parts are the corner locks, with indices 0 to 3 mapping to top-left,
            // top-right, bottom-left and bottom-right, and the chosen lock scales down to zero.
            if (dataPlant.Level == -1)
            {
                switch (part)
                {
                    case 0: image = lockTL; break;
                    case 1: image = lockTR; break;
                    case 2: image = lockBL; break;
                    case 3: image = lockBR; break;
                }

                image.DOScale(Vector3.zero, 0.5f);
            }
            else
            {
                // At higher levels the part tile tweens to the next level's color, which is the
                // color UpdateUI gives to unlocked parts.
                image = parts[part];

                var patt = image.GetComponent<Image>();
                DOTween.To(() => patt.color, x => patt.color = x, dataPlants.Reference.plantLevelsColors[dataPlant.Level + 1], 0.5f);
            }

            dataPlant.UpgradeAt(part);

            // Level is read after UpgradeAt, so the border tweens to the border color of whatever
            // level the plant now has.
            if (dataPlant.Completed)
            {
                DOTween.To(() => border.color, x => border.color = x, dataPlants.Reference.plantLevelsColorsBorder[dataPlant.Level], 0.5f);
            }

            // Counts the set bits among the first PartsCount bits of UnlockState; for example,
            // PartsCount 9 with state 0b1011 gives 3/9, and no set bits gives an empty label.
            int unlocked = 0;
            for (int i = 0; i < dataPlant.PartsCount; i++)
            {
                if ((dataPlant.UnlockState & (1L << i)) != 0)
                {
                    unlocked++;
                }
            }

            countText.SetText(unlocked == 0 ? "" : unlocked + "/" + dataPlant.PartsCount);
        }

        private void UpdateUI()
        {
            // The locked caption is re-rolled on every call, before the null check, so it changes
            // even when there is no plant.
            var list = new List<string>() { "НУЖНО БОЛЬШЕ ЗОЛОТА", "НУЖНО ПОСТРОИТЬ ЗИККУРАТ", "НЕЛЬЗЯ СОТВОРИТЬ ЗДЕСЬ", "YOU NEED MORE SUPPLY DEPOTS" };
            fullLockText.SetText(list.GetAtRandom());

            if (dataPlant == null)
            {
                return;
            }

            icon.sprite = ResourcesLoader.Load<Sprite>(dataPlant.Reference.Icon);

            // Locked plants get only their icon here; the grid, the locks and the count are left
            // as they are.
            if (dataPlant.Unlocked)
            {
                fullLock.gameObject.SetActive(false);
                long state = dataPlant.UnlockState;

                // Max clamps level -1 to index 0, so a plant that has not been upgraded uses the
                // first level's colors.
                border.color = dataPlants.Reference.plantLevelsColorsBorder[Mathf.Max(0, dataPlant.Level)];
                inner.color = dataPlants.Reference.plantLevelsColors[Mathf.Max(0, dataPlant.Level)];

                bool created = false;

                // The grid is count by count, with 3-unit gaps around the tiles; for example,
                // PartsCount 9 and a 300-wide parent give count 3 and a tile size of (300 - 12) /
                // 3 = 96.
                int count = (int)Mathf.Sqrt(dataPlant.PartsCount);
                float size = (bgrPartsParent.rect.width - (3 * (count + 1))) / count;

                RectTransform part = null;

                int unlocked = 0;
                for (int i = 0; i < dataPlant.PartsCount; i++)
                {
                    if ((dataPlant.UnlockState & (1L << i)) != 0)
                    {
                        unlocked++;
                    }
                }

                countText.SetText(unlocked == 0 ? "" : unlocked + "/" + dataPlant.PartsCount);

                // At level -1 each corner lock stays visible until its bit, 0 to 3, is set in
                // UnlockState.
                if (dataPlant.Level == -1)
                {
                    lockTL.gameObject.SetActive((state & (1 << 0)) == 0);
                    lockTR.gameObject.SetActive((state & (1 << 1)) == 0);
                    lockBL.gameObject.SetActive((state & (1 << 2)) == 0);
                    lockBR.gameObject.SetActive((state & (1 << 3)) == 0);
                }
                else
                {
                    lockTL.gameObject.SetActive(false);
                    lockTR.gameObject.SetActive(false);
                    lockBL.gameObject.SetActive(false);
                    lockBR.gameObject.SetActive(false);

                    // The bonus badge needs level 1 or higher; a ProfitsLevelBonus of 1.25 yields
                    // 25 before formatting and the percent sign.
                    profitBonus.gameObject.SetActive(dataPlant.Level >= 1);
                    profitBonusText.SetText(dataPlant.Level >= 1 ? "+" + ((dataPlant.ProfitsLevelBonus - 1) * 100f).ToFormatNumberFarm(3) + "%" : "");
                    
                    // Tiles are rebuilt only when the stored tile count differs from PartsCount;
                    // clearing the line lists here also forces the line loops below to recreate
                    // them.
                    if (parts.Count != dataPlant.PartsCount)
                    {
                        created = true;

                        for (int i = 0; i < parts.Count; i++)
                        {
                            Destroy(parts[i].gameObject);
                        }
                        parts.Clear();

                        for (int i = 0; i < linesV.Count; i++)
                        {
                            Destroy(linesV[i].gameObject);
                        }
                        linesV.Clear();

                        for (int i = 0; i < linesH.Count; i++)
                        {
                            Destroy(linesH[i].gameObject);
                        }
                        linesH.Clear();
                    }

                    for (int i = 0; i < dataPlant.PartsCount; i++)
                    {
                        if (!created)
                        {
                            part = parts[i];
                        }
                        else
                        {
                            part = Instantiate(partBgr, bgrPartsParent);
                            part.name = "Bgr_" + i;

                            // Tile i sits in column i % count and row i / count; with count 3,
                            // tile 5 is in column 2, row 1.
                            part.anchoredPosition = new Vector2(ExtensionMethods.GetCenteredItemPos(count, i % count, size, 3), ExtensionMethods.GetCenteredItemPos(count, i / count, size, 3));
                            part.sizeDelta = new Vector2(size, size);
                            parts.Add(part);
                        }

                        // Tiles whose unlock bit is set show the next level's color and the others
                        // show the current level's; once the plant is Completed, every tile turns
                        // transparent.
                        int colorIndex = (dataPlant.UnlockState & (1L << i)) == 0 ? dataPlant.Level : dataPlant.Level + 1;
                        part.GetComponent<Image>().color = dataPlants.Reference.plantLevelsColors[colorIndex].SetAlpha(dataPlant.Completed ? 0 : 1);
                    }
                }

                // The separator lines are handled outside the level check, so they are created and
                // shown at level -1 as well; count + 1 lines are built in each direction.
                created = !(count + 1 == linesV.Count);
                for (int i = 0; i < count + 1; i++)
                {
                    if (!created)
                    {
                        part = linesV[i];
                    }
                    else
                    {
                        part = Instantiate(lineV, linesParent);
                        part.name = "LineV_" + i;

                        // Compared with the tile call, the 3 and size arguments swap places; each
                        // vertical line is 3 wide and as tall as the parent is wide.
                        part.anchoredPosition = new Vector2(ExtensionMethods.GetCenteredItemPos(count + 1, i, 3, size), 0);
                        part.sizeDelta = new Vector2(3, bgrPartsParent.rect.width);
                        linesV.Add(part);
                    }
                    // Like the tiles, the lines turn transparent once the plant is Completed.
                    part.GetComponent<Image>().color = part.GetComponent<Image>().color.SetAlpha(dataPlant.Completed ? 0: 1);
                }

                created = !(count + 1 == linesH.Count);
                for (int i = 0; i < count + 1; i++)
                {
                    if (!created)
                    {
                        part = linesH[i];
                    }
                    else
                    {
                        part = Instantiate(lineH, linesParent);
                        part.name = "LineH_" + i;

                        // Horizontal lines mirror the vertical ones, with the x and y axes
                        // swapped.
                        part.anchoredPosition = new Vector2(0, ExtensionMethods.GetCenteredItemPos(count + 1, i, 3, size));
                        part.sizeDelta = new Vector2(bgrPartsParent.rect.width, 3);
                        linesH.Add(part);
                    }
                    part.GetComponent<Image>().color = part.GetComponent<Image>().color.SetAlpha(dataPlant.Completed ? 0 : 1);
                }
            }
        }

        public void Move(int index)
        {
        }

        #region Buttons

        private void OnClick()
        {
            // Tiles on other pages, such as the crops page, ignore clicks.
            if (page != Page.PickPlant) return;

            // Requests the base page before handing the plant's reference Id to the slot.
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base);
            dataSlot.SetPlant(dataPlant.Reference.Id, Payer);
        }

        #endregion

        #endregion
    }
}
