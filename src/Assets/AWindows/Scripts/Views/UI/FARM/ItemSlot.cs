/*
 * Drives the view of one farm garden slot. Initialize binds it to a DataSlotFarm and subscribes to
 * its events and to gold changes; from then on those events, the per-frame Update and pointer
 * input keep labels, sprites and animations in step with the slot. A click is routed by state: an
 * empty Enabled slot asks for the plant-picking page, harvest mode takes one plant picture out per
 * click, Income mode collects ready income, and AddPlants mode buys pcmValue seeds. pcmValue is
 * the batch size priced in the labels, and it is recomputed whenever gold, the mode or the seed
 * count changes. DestroySelf removes the subscriptions that Initialize and OnPlantAdded make, then
 * destroys the object.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI.FARM;

namespace CyreLor.UI.FARM
{
    public class ItemSlot : UIBase, IItemSlot {
        [SerializeField] TextMeshProUGUI incomeLabel;
        [SerializeField] TextMeshProUGUI countLabel;
        [SerializeField] TextMeshProUGUI priceLabel;
        [SerializeField] TextMeshProUGUI startPriceLabel;
        [SerializeField] Image incomeProgressBar;
        [SerializeField] Image incomeProgressBarBgr;
        [SerializeField] Image bar;
        [SerializeField] Image ground;
        [SerializeField] Image coin;
        [SerializeField] Image expIcon;
        [SerializeField] Image plantIcon;
        [SerializeField] GameObject normalGO;
        [SerializeField] GameObject plantGO;
        [SerializeField] GameObject emptyGO;
        [SerializeField] Image plantImagePrefab;
        [SerializeField] Image shadowImagePrefab;
        [SerializeField] RectTransform plantsParent;
        [SerializeField] RectTransform plantRect;
        [SerializeField] RectTransform harvestParent;
        /// <summary>
        /// While a hold is active in AddPlants mode, holdModeValue counts down from its Max, and
        /// each time it reaches zero a click fires. Max then shrinks by holdModeSpeed of its gap to
        /// holdModeMin, so with 0.5, 0.1 and 0.6 the waits run 0.5, 0.26, 0.164, 0.1256 and keep
        /// approaching 0.1.
        /// </summary>
        [SerializeField] float holdModeMax = 0.5f;
        [SerializeField] float holdModeMin = 0.1f;
        [SerializeField] float holdModeSpeed = 0.6f;
        [SerializeField] Clamper holdModeValue = new Clamper(0f, 0.5f, 0.5f);
        /// <summary>
        /// This is the minimum number of seconds between clicks that are not part of a hold.
        /// Reaction sets it to 0.24 for harvest mode and back to 0.1 on a new season.
        /// </summary>
        [SerializeField] double intervalBetweenClicks = 0.1f;
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] int soundCartHarvest = -1;
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] int soundAddPlants = -1;
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] int soundFirstPlant = -1;

        /// <summary>
        /// While this is true, OnClick skips the cooldown check, so repeat clicks from a hold are
        /// never dropped.
        /// </summary>
        protected bool holdMode = false;
        protected double currentIntervalBetweenClicks = 0d;

        [SerializeField] SlotAnimations animations;

        /// <summary>
        /// Resting y of the coin icon, captured in Init, so each bounce restarts from the same
        /// height.
        /// </summary>
        int coinYPosition;

        /// <summary>
        /// Id of the looping coin sequence; it stays empty until LaunchIconAnimation first runs.
        /// </summary>
        string coinAnimationID = "";

        PlantCountMode pcmMode = PlantCountMode.PCM_1;
        bool harvestMode = false;
        /// <summary>
        /// In Max mode this timer cycles from 0 to 4 seconds. Between 3 and 4 seconds the count
        /// label shows "+pcmValue" instead of the seed count.
        /// </summary>
        double pcmMaxTime = 0;
        /// <summary>
        /// The number of seeds one AddPlants click buys, and the count used for the price label.
        /// </summary>
        long pcmValue = 1;
        int harvestModeValue = 10;

        DataResource exp;
        /// <summary>
        /// Looked up on first use and cached. Farm and Gold below follow the same pattern.
        /// </summary>
        DataResource Exp {
            get {
                if (exp == null) {
                    exp = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience");
                }
                return exp;
            }
        }

        DataFarm farm;
        DataFarm Farm {
            get {
                if (farm == null) {
                    farm = ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm);
                } 
                return farm;
            }
        }

        DataResource gold;
        DataResource Gold {
            get {
                if (gold == null) {
                    gold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
                }
                return gold;
            }
        }

        /// <summary>
        /// This is null while the slot holds no plant. Initialize, Update, ChangePCMMode and
        /// DestroySelf test it before use.
        /// </summary>
        public DataPlant DataPlant {
            get {
                return DataSlot.DataPlant;
            }
        }

        DataSlotFarm dataSlot;
        public DataSlotFarm DataSlot {
            get {
                return dataSlot;
            }
        }

        int id = 0;       
        public int ID {
            get {
                return id; 
            }

            set {
                id = value;
            }
        }

        public UIItemType ItemType {
            get {
                return UIItemType.ItemPlant;
            }
        }

        GardenMode mode = GardenMode.Income;

        RectTransform rect;
        public RectTransform Rect {
            get {
                if (rect == null) {
                    rect = GetComponent<RectTransform>();
                }
                return rect; 
            }
        }

        public string Description {
            get {
                return "";
            }
            set {  }
        }


        void OnPlantAdded() {
            // A slot empty at Initialize follows the level of the plant it gets, once per plant.
            DataPlant.OnLevelUp -= ToggleGroundSprite;
            // Subscribes the level-up handler for the newly added plant.
            DataPlant.OnLevelUp += ToggleGroundSprite;
            ToggleGroundSprite();
            Sounds.Play(soundFirstPlant);
            PlantImages();
            UpdateUI();
        }

        protected override void Init() {
            base.Init();

            // LaunchIconAnimation resets the coin to this y before each bounce.
            coinYPosition = (int)coin.rectTransform.anchoredPosition.y;
        }

        public void Initialize(object[] parameters) {
            // Registering as a UI subscriber lets Reaction receive NextSeason and ToHarvest.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            dataSlot = parameters.Get<DataSlotFarm>(0);

            DataSlot.OnStateChange += ToggleVisualState;
            DataSlot.OnPlantAdded += OnPlantAdded;
            DataSlot.OnSeedsAdded += OnSeedsAdded;
            DataSlot.OnIncomeIncreased += OnIncomeIncreased;
            DataSlot.OnLocalIntervalModChanged += Shake;
            DataSlot.OnLocalProfitsModChanged += Shake;
            DataSlot.OnClear += OnClear;
            
            Gold.OnChangedItem += OnGoldChanged;

            // This runs before the empty-slot return, so a slot without a plant still gets its
            // state evaluated against pcmValue.
            DataSlot.ToggleProperState(Payer, pcmValue);

            // Everything below needs a plant. An empty slot picks up the same setup later through
            // OnPlantAdded.
            if (DataPlant == null) {
                return;
            }

            // Any nonzero progress is drawn at least 10% full: 0 maps to 0, 0.5 to 0.1 + 0.45 =
            // 0.55, and 1 to 1.0. The background shows only when something is filled.
            incomeProgressBar.fillAmount = DataSlot.IncomeProgressPercent == 0d ? 0f : (0.1f + 0.9f * (float)DataSlot.IncomeProgressPercent);
            incomeProgressBarBgr.gameObject.SetActive(incomeProgressBar.fillAmount > 0);

            DataPlant.OnLevelUp += ToggleGroundSprite;
            
            // Income that is already waiting starts the coin bounce at once.
            if (DataSlot.IncomeReady > 0) {
                LaunchIconAnimation();
            }

            UpdateUI();

            // The bar shows progress between the two closest seed-count thresholds. With Key 10,
            // Value 25 and 16 seeds the fill is (16 - 10) / (25 - 10) = 0.4.
            var mods = DataSlot.GetClosestModCount();
            bar.fillAmount = (float)(DataSlot.SeedsCount - mods.Key) / (mods.Value - mods.Key);

            PlantImages();
        }

        /// <summary>
        /// Builds a Resources path from the slot state. An empty slot uses the locked image in
        /// AddPlants mode or when not Enabled, and the unlocked image otherwise. A filled slot uses
        /// "pound" for water plants or a bed image per level (level 3 gives image_bed_3), moves the
        /// ground to the matching offset, and hides it in AddPlants mode.
        /// </summary>
        void ToggleGroundSprite() {
            string path = "UI/Icons/Bg/image_";

            if (!DataSlot.IsFilled) {
                path = path + (mode == GardenMode.AddPlants ? "slot_locked" : (DataSlot.State == SlotState.Enabled ? "slot_unlocked" : "slot_locked"));
            } else {
                ground.gameObject.SetActive(mode != GardenMode.AddPlants);
                path = path + (DataPlant.Reference.Water ? "pound" : "bed_" + DataPlant.Level);
                ground.rectTransform.anchoredPosition = new Vector2(-4, DataPlant.Reference.Water ? 15 : -6);
            }

            ground.sprite = ResourcesLoader.Load<Sprite>(path);
            Debug.LogFormat("---------------------- {0}", path);
        }

        void Shake() {

        }

        /// <summary>
        /// Gold changes feed UpdatePCMValue, which in Max mode depends on what can be afforded and
        /// which reruns ToggleProperState and UpdateUI.
        /// </summary>
        void OnGoldChanged() {
            UpdatePCMValue();
        }

        /// <summary>
        /// Recomputes the threshold bar with the same formula that Initialize uses.
        /// </summary>
        void OnSeedsAdded() {
            var mods = DataSlot.GetClosestModCount();
            bar.fillAmount = (float)(DataSlot.SeedsCount - mods.Key) / (mods.Value - mods.Key);
        }

        /// <summary>
        /// The icon sprite goes both to the slot icon and to the prefab that CollectAnimation
        /// clones, so later clones show this plant.
        /// </summary>
        void PlantImages() {
            Sprite spr = ResourcesLoader.Load<Sprite>(DataPlant.Reference.Icon);

            plantIcon.sprite = spr;            
            plantImagePrefab.sprite = spr;
            // The shadow path is the icon path with "icon" replaced by "shadow". Water plants get
            // a fainter shadow, with alpha 0.2 instead of 0.6.
            shadowImagePrefab.sprite = ResourcesLoader.Load<Sprite>(DataPlant.Reference.Icon.Replace("icon", "shadow"));
            shadowImagePrefab.color = shadowImagePrefab.color.SetAlpha(DataPlant.Reference.Water ? 0.2f : 0.6f);
            
            animations.PlantImages(DataPlant);
        }

        void ClearPlantsImages() {
            // Walks backwards while destroying, then empties the list. After that, harvest clicks
            // find no pictures to take.
            for (int i = animations.Items.Count - 1; i >= 0; i--) {
                Destroy(animations.Items[i].gameObject);
            }
            animations.Items.Clear();
        }

        /// <summary>
        /// Clones the plant image 100 units up in harvestParent, scaled by 0.8 times SeedsScale,
        /// and animates it flying off. Over 0.8 s it spins 60 degrees plus GetRnd(120) and drifts
        /// sideways, with both directions set by _50x50. Over the first 0.4 s it rises 300 plus
        /// GetRnd(100). It starts fading at 0.5 s, and from 0.4 s a second Y move runs for 0.4 s.
        /// The clone is destroyed when that move completes.
        /// </summary>
        void CollectAnimation() {
            Image img = Instantiate(plantImagePrefab, harvestParent);
            RectTransform last = img.rectTransform;
            last.pivot = new Vector2(0.5f, 0.5f);
            last.localScale = new Vector3(0.8f * (float)DataPlant.Reference.SeedsScale, 0.8f * (float)DataPlant.Reference.SeedsScale, 1);
            last.anchoredPosition = last.anchoredPosition + new Vector2(0, (0 + 100));
            img.transform.SetAsLastSibling();
            img.gameObject.SetActive(true);
            string t = DOTween.DORotate(last, new Vector3(0f, 0f, (ExtensionMethods._50x50() ? -1 : 1) * (60 + ExtensionMethods.GetRnd(120))), 0.8f, RotateMode.Fast);
            DOTween.SetEase(t, Ease.Linear);
            // Every tween in this animation runs at a third of normal speed while the farm's bonus
            // sun is active.
            DOTween.SetTimeScale(t, Farm.IsBonusSunActive ? 0.33f : 1);
            // The sideways target takes its sign from one _50x50 call and an extra 100 from
            // another, plus GetRnd(200).
            var pos = (ExtensionMethods._50x50() ? -1 : 1) * ((ExtensionMethods._50x50() ? 100 : 0) + ExtensionMethods.GetRnd(200));
            t = DOTween.DOLocalMoveX(last, pos, 0.8f);
            DOTween.SetEase(t, Ease.Linear);
            DOTween.SetTimeScale(t, Farm.IsBonusSunActive ? 0.33f : 1);
            t = DOTween.DOLocalMoveY(last, 0 + 300 + ExtensionMethods.GetRnd(100), 0.4f);
            DOTween.SetEase(t, Ease.OutSine);
            DOTween.SetTimeScale(t, Farm.IsBonusSunActive ? 0.33f : 1);
            t = DOTween.To(() => img.color, z => img.color = z, img.color.SetAlpha(0), 0.2f);
            DOTween.SetTimeScale(t, Farm.IsBonusSunActive ? 0.33f : 1);
            DOTween.SetEase(t, Ease.OutSine);
            DOTween.SetDelay(t, 0.5f);
            t = DOTween.DOLocalMoveY(last, ExtensionMethods.GetRnd(100, true), 0.4f);
            DOTween.SetTimeScale(t, Farm.IsBonusSunActive ? 0.33f : 1);
            DOTween.SetEase(t, Ease.InSine);
            DOTween.SetDelay(t, 0.4f);
            DOTween.OnComplete(t, () => {
                Destroy(img.gameObject);  
            });
        }

        /// <summary>
        /// Takes a random remaining plant picture out of the list and passes it to UI subscribers.
        /// OnClick uses the shrinking list to detect when the slot is emptied.
        /// </summary>
        void HarvestAnimation() {
            Sounds.Play(soundCartHarvest);

            PlantPair pair = animations.Items.GetAtRandom();
            animations.Items.Remove(pair);
            ExtensionsBase.Reaction(StaticType.UI, Message.HarvestAnimation, pair);
        }

        /// <summary>
        /// The click cooldown advances even for empty slots. With a plant, Update also drives the
        /// Max-mode label cycle, advances the slot's income interval, refreshes the progress bar
        /// and fires repeat clicks during a hold.
        /// </summary>
        private void Update() {
            if (!Application.isPlaying)
                return;

            currentIntervalBetweenClicks += Time.deltaTime;

            if (DataPlant == null)
                return;

            // From 3 to 4 seconds UpdateUI runs every frame, so the label shows "+pcmValue". Past
            // 4 seconds the timer restarts, and one more call restores the seed count.
            if (pcmMode == PlantCountMode.PCM_Max) {
                pcmMaxTime += Time.deltaTime;
                if (pcmMaxTime > 4) {
                    pcmMaxTime = 0;
                    UpdateUI();
                }
                else if (pcmMaxTime > 3) {
                    UpdateUI();
                }
            }

            DataSlot.UpdateInterval(Time.deltaTime);

            // When the income interval is 0.3 or less, the fill is left as it is and its
            // background is hidden.
            if (DataSlot.IncomeInterval > 0.3f) {
                incomeProgressBar.fillAmount = DataSlot.IncomeProgressPercent == 0d ? 0f : (0.1f + 0.9f * (float)DataSlot.IncomeProgressPercent);
                incomeProgressBarBgr.gameObject.SetActive(incomeProgressBar.fillAmount > 0);
            }
            else {
                incomeProgressBarBgr.gameObject.SetActive(false);
            }

            // Once the countdown reaches zero, a click fires and the next wait is shortened, never
            // below holdModeMin.
            if (holdMode) {
                holdModeValue -= Time.deltaTime;
                if ((float)holdModeValue <= 0) {
                    OnClick();
                    holdModeValue.Max = Mathf.Max(holdModeMin, holdModeValue.Max - (holdModeValue.Max - holdModeMin) * holdModeSpeed);
                    holdModeValue.current = holdModeValue.Max;
                }
            }
        }

        /// <summary>
        /// A slot with a plant that becomes enabled again brings its income up to date through
        /// UpdateIncomeAfterIdling before refreshing its labels.
        /// </summary>
        private void OnEnable() {
            if (DataSlot != null && DataSlot.DataPlant != null) {
                DataSlot.UpdateIncomeAfterIdling();
                UpdateUI();
            }
        }

        /// <summary>
        /// Dragging onto a filled slot with the left button held continues the gesture, and
        /// AddPlants mode starts repeating. The click is skipped only when no mouse is present and
        /// the button went down this very frame.
        /// </summary>
        public void OnPointerEnter() {
            if (DataSlot.IsFilled && Input.GetMouseButton(0)) {
                if (mode == GardenMode.AddPlants) {
                    holdMode = true;
                }
                if (Input.mousePresent || !Input.GetMouseButtonDown(0)) {
                    OnClick();
                }
            }
        }

        /// <summary>
        /// The click comes before holdMode is set, so this first click still honours the cooldown.
        /// </summary>
        public void OnPointerDown() {
            OnClick();
            if (mode == GardenMode.AddPlants) {
                holdMode = true;
            }
        }

        public void OnPointerUp() {
            ResetHoldMode();
        }

        public void OnPointerExit() {
            ResetHoldMode();
        }              

        /// <summary>
        /// Restores the full starting delay, so the next hold begins slow again.
        /// </summary>
        void ResetHoldMode() {
            holdMode = false;
            holdModeValue.Max = holdModeMax;
            holdModeValue.current = holdModeValue.Max;
        }

        void OnIncomeIncreased() {
            LaunchIconAnimation();
            UpdateUI();
        }

        /// <summary>
        /// Starts only when the coin is hidden, so further income does not restart a running
        /// bounce. Any old sequence is killed first, and the coin is reset to its resting y. The
        /// sequence rises 20 units, drops back with a bounce, is followed by a 1-second interval,
        /// and is created with loop argument -1.
        /// </summary>
        void LaunchIconAnimation() {
            if (!coin.gameObject.activeSelf) {
                if (!string.IsNullOrEmpty(coinAnimationID)) {
                    DOTween.Kill(coinAnimationID);
                }

                coin.rectTransform.anchoredPosition = new Vector2(coin.rectTransform.anchoredPosition.x, coinYPosition);
                coin.gameObject.SetActive(true);
                string id1 = DOTween.DOLocalMoveY(coin.rectTransform, coinYPosition + 20, 0.2f);
                DOTween.SetEase(id1, Ease.OutQuart);
                string id2 = DOTween.DOLocalMoveY(coin.rectTransform, coinYPosition, 0.2f);
                DOTween.SetEase(id2, Ease.OutBounce);

                coinAnimationID = DOTween.CreateSequence(new List<string>() { id1, id2 }, -1);
                DOTween.AppendInterval(coinAnimationID, 1);
            }
        }

        /// <summary>
        /// Adds a fixed 50 experience, then passes the exp icon and this slot to UI subscribers as
        /// ExpCollected.
        /// </summary>
        public void SpawnExp() {
            Exp.Increment(50);
            ExtensionsBase.Reaction(StaticType.UI, Message.ExpCollected, expIcon, this);
        }

        public void Move(int index) {
        }

        /// <summary>
        /// Shows exactly one of the empty, normal or plant roots for the current state. Empty
        /// states price a single seed. Plant states price pcmValue and dim both labels to 0.3 alpha
        /// when PlantOff. The ground sprite is refreshed after every state change.
        /// </summary>
        void ToggleVisualState() {
            switch (DataSlot.State) {
                case SlotState.Disabled:
                case SlotState.Enabled:
                    normalGO.SetActive(false);
                    plantGO.SetActive(false);
                    emptyGO.SetActive(true);

                    startPriceLabel.SetText((DataSlot.AddSeedsPrice(Payer, 1)).ToFormatNumberFarm());
                    break;

                case SlotState.Normal:
                    plantGO.SetActive(false);
                    emptyGO.SetActive(false);
                    normalGO.SetActive(true);
                    break;

                case SlotState.PlantOn:
                case SlotState.PlantOff:
                    normalGO.SetActive(false);
                    emptyGO.SetActive(false);
                    plantGO.SetActive(true);

                    countLabel.alpha = DataSlot.State == SlotState.PlantOn ? 1f : 0.3f;
                    priceLabel.alpha = DataSlot.State == SlotState.PlantOn ? 1f : 0.3f;

                    priceLabel.SetText((DataSlot.AddSeedsPrice(Payer, pcmValue)).ToFormatNumberFarm());
                    break;

                default:
                    break;
            }

            ToggleGroundSprite();
        }

        void UpdateUI() {
            // The income label is blank when nothing is ready, rather than showing zero.
            countLabel.SetText(pcmMaxTime > 3 && pcmMaxTime < 4 ? "+" + pcmValue : DataSlot.SeedsCount.ToString());
            priceLabel.SetText((DataSlot.AddSeedsPrice(Payer, pcmValue)).ToFormatNumberFarm());
            incomeLabel.SetText(dataSlot.IncomeReady == 0d ? "" : (dataSlot.IncomeReady).ToFormatNumberFarm());
        }

        /// <summary>
        /// Each click that passes the cooldown resets it and counts a swipe on the farm, even if
        /// nothing else happens.
        /// </summary>
        public void OnClick() {
            if (!holdMode && currentIntervalBetweenClicks < intervalBetweenClicks)
                return;

            currentIntervalBetweenClicks = 0;

            Farm.AddSwipe();

            // An empty slot outside harvest mode does nothing more than request the plant picker,
            // and only when it is Enabled in Income mode.
            if (!DataSlot.IsFilled && !harvestMode) {
                var state = DataSlot.State;
                if (state == SlotState.Enabled && mode == GardenMode.Income) {
                    ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.PickPlant, DataSlot);
                }
                return;
            }

            // SlotHarvested is sent once, on the click that removes the last plant picture.
            if (harvestMode) {
                if (animations.Items.Count == 0) {
                    return;
                }

                HarvestAnimation();

                if (animations.Items.Count == 0) {
                    ExtensionsBase.Reaction(StaticType.UI, Message.SlotHarvested, DataSlot.Reference.Group);
                }

                return;
            }

            switch (mode) {
                case GardenMode.Income:
                    // Sound, flying plant and IncomeCollected follow only when CollectReadyIncome
                    // returns a positive amount.
                    if (DataSlot.IncomeReady > 0 && DataSlot.CollectReadyIncome() > 0) {
                        Sounds.Play(DataSlot.DataPlant.Reference.SoundHarvest);

                        CollectAnimation();

                        ExtensionsBase.Reaction(StaticType.UI, Message.IncomeCollected, coin, this);
                    }
                    break;
                case GardenMode.AddPlants:
                    // Buys only when the price check for pcmValue passes. Afterwards pcmValue is
                    // recomputed because the seed count and gold have changed: in PCM_10 with 13
                    // seeds it is 7, and once those 7 are bought (20 seeds) it becomes 10.
                    if (DataSlot.Reference.Price.Check(Payer, pcmValue)) {
                        Sounds.Play(soundAddPlants);

                        DataSlot.AddSeeds(pcmValue, Payer);
                        UpdatePCMValue();
                        DataSlot.ToggleProperState(Payer, pcmValue);
                    }
                    break;
            }

            UpdateUI();
        }

        /// <summary>
        /// Max mode recomputes pcmValue before the slot data takes the new mode and its state is
        /// re-evaluated.
        /// </summary>
        public void ChangeMode(GardenMode mode) {
            this.mode = mode;

            if (pcmMode == PlantCountMode.PCM_Max) {
                UpdatePCMValue();
            }

            DataSlot.ChangeMode(mode);
            DataSlot.ToggleProperState(Payer, pcmValue);
        }

        /// <summary>
        /// On an empty slot only the mode is stored, and pcmValue keeps its old value until
        /// UpdatePCMValue next runs. Resetting pcmMaxTime restarts the Max label cycle.
        /// </summary>
        public void ChangePCMMode(PlantCountMode mode) {
            pcmMode = mode;
            if (DataPlant == null)
                return;

            pcmMaxTime = 0;
            UpdatePCMValue();
            DataSlot.ToggleProperState(Payer, pcmValue);
        }

        void UpdatePCMValue() {
            switch (pcmMode) {
                case PlantCountMode.PCM_1:
                    pcmValue = 1;
                    break;
                case PlantCountMode.PCM_10:
                    // Tops the count up to the next multiple of ten: 13 seeds give 7, and 20 give
                    // 10.
                    pcmValue = 10 - (DataSlot.SeedsCount % 10);
                    break;
                case PlantCountMode.PCM_Max:
                    var mods = new List<int>();
                    // Past every threshold, Max buys as many as gold allows.
                    pcmValue = DataSlot.Reference.Price.GetMaximumCount(Payer);
                    mods.AddRange(ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantCountIntervalsMods);
                    mods.AddRange(ExtensionsBase.GetRefs<ReferencePlants>(ReferenceType.Plants).plantCountProfitMods);
                    // Thresholds are scanned in list order, interval ones before profit ones. The
                    // first threshold above the seed count sets pcmValue to the gap: 16 seeds with
                    // a first larger value of 25 gives 9.
                    for (int i = 0; i < mods.Count; i++) {
                        if (DataSlot.SeedsCount < mods[i]) {
                            pcmValue = (mods[i] - DataSlot.SeedsCount);
                            break;
                        }
                    }

                    // If that gap cannot be paid for, the value falls back to the most that can be
                    // afforded.
                    if (!DataSlot.Reference.Price.Check(Payer, pcmValue)) {
                        pcmValue = DataSlot.Reference.Price.GetMaximumCount(Payer);
                    }

                    // Clamped so the label always prices at least one seed, even when
                    // GetMaximumCount yields zero.
                    pcmValue = (long)Mathf.Max(1f, pcmValue);
                    break;
            }

            DataSlot.ToggleProperState(Payer, pcmValue);
            UpdateUI();
        }

        /// <summary>
        /// A cleared slot loses its coin animation, income text and plant pictures, and its state
        /// is re-evaluated with the current pcmValue.
        /// </summary>
        void OnClear() {
            DOTween.Kill(coinAnimationID);
            coin.gameObject.SetActive(false);
            incomeLabel.SetText("");

            DataSlot.ToggleProperState(Payer, pcmValue);

            ClearPlantsImages();
        }

        /// <summary>
        /// Undoes the Initialize and OnPlantAdded subscriptions, so the slot, gold and plant data
        /// stop calling into this view once it is destroyed.
        /// </summary>
        public void DestroySelf() {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            DataSlot.OnStateChange -= ToggleVisualState;
            DataSlot.OnPlantAdded -= OnPlantAdded;
            DataSlot.OnSeedsAdded -= OnSeedsAdded;
            DataSlot.OnIncomeIncreased -= OnIncomeIncreased;
            DataSlot.OnLocalIntervalModChanged -= Shake;
            DataSlot.OnLocalProfitsModChanged -= Shake;
            DataSlot.OnClear -= OnClear;
            Gold.OnChangedItem -= OnGoldChanged;
            if (DataPlant != null) {
                DataPlant.OnLevelUp -= ToggleGroundSprite;
            }
            DOTween.Kill(coinAnimationID);
            Destroy(gameObject);
        }

        /// <summary>
        /// ToHarvest hides the coin, income label and progress background by scaling them to zero.
        /// It widens the click interval to 0.24 s and makes clicks take plants. NextSeason restores
        /// all of these.
        /// </summary>
        public void Reaction(Message message, params object[] parameters) {
            switch (message) {
                case Message.NextSeason:
                    harvestMode = false;
                    intervalBetweenClicks = 0.1f;
                    coin.transform.localScale = Vector3.one;
                    incomeLabel.transform.localScale = Vector3.one;
                    incomeProgressBarBgr.transform.localScale = Vector3.one;
                    harvestModeValue = 10;
                    break;

                case Message.ToHarvest:
                    harvestMode = true;
                    emptyGO.SetActive(false);
                    intervalBetweenClicks = 0.24f;
                    harvestModeValue = 3 + ExtensionMethods.GetRnd(3);
                    coin.transform.localScale = Vector3.zero;
                    incomeLabel.transform.localScale = Vector3.zero;
                    incomeProgressBarBgr.transform.localScale = Vector3.zero;
                    break;
            }
        }
    }
}
