/*
 * Bottom-left bar with three buttons: market, a garden mode switch and a plant-count multiplier.
 * Clicks become calls on StaticType.UI, where page requests go through Reaction and state changes
 * go out through Event. The garden mode is not flipped on click. It follows the page reported in
 * SetPage messages, so the mode button asks for Plant unless Plant was the last page set, in which
 * case it asks for Base.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowBotLeft : Window
    {
        [SerializeField] private Button btnMarket;
        [SerializeField] private Button modeButton;

        [SerializeField] private Button pcmModeButton;
        [SerializeField] private TextMeshProUGUI pcmModeButtonText;

        /// <summary>
        /// Income while any page other than Plant is set, AddPlants while Plant is set; Reaction
        /// keeps it in step.
        /// </summary>
        private GardenMode mode = GardenMode.Income;
        private PlantCountMode pcmMode;

        /// <summary>
        /// In edit mode it returns before base.Init, so neither the base setup nor the listeners
        /// run outside play mode.
        /// </summary>
        protected override void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.Init();
            btnMarket.onClick.AddListener(OnMarketClick);
            modeButton.onClick.AddListener(OnChangeMode);
            pcmModeButton.onClick.AddListener(OnChangePCMMode);
        }

        /// <summary>
        /// Cycles 1x → 10x → max → 1x, announces the new mode and shows its label; only the max
        /// label is localized.
        /// </summary>
        private void OnChangePCMMode()
        {
            string text = "";
            switch (pcmMode)
            {
                case PlantCountMode.PCM_1:
                    pcmMode = PlantCountMode.PCM_10;
                    text = "10x";
                    break;

                case PlantCountMode.PCM_10:
                    pcmMode = PlantCountMode.PCM_Max;
                    text = "stuff_max".Translate();
                    break;

                case PlantCountMode.PCM_Max:
                    pcmMode = PlantCountMode.PCM_1;
                    text = "1x";
                    break;
            }

            StaticType.UI.Event(Message.GardenPCMModeChanged, pcmMode);

            pcmModeButtonText.SetText(text);
        }

        private void OnChangeMode()
        {
            switch (mode)
            {
                case GardenMode.Income:
                    StaticType.UI.Reaction(Message.RequestPage, Page.Plant);
                    break;

                case GardenMode.AddPlants:
                    StaticType.UI.Reaction(Message.RequestPage, Page.Base);
                    break;
            }

            // Sends the mode held now, which comes from the last SetPage message, not from the
            // page just requested.
            StaticType.UI.Event(Message.GardenModeChanged, mode);
        }

        void OnMarketClick()
        {
            StaticType.UI.Reaction(Message.RequestPage, Page.Market, true);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                // Any page other than Plant, Market included, sets the mode back to Income.
                case Message.SetPage:
                    Page page = parameters.Get<Page>(0);
                    if (page == Page.Plant)
                    {
                        mode = GardenMode.AddPlants;
                    }
                    else
                    {
                        mode = GardenMode.Income;
                    }

                    break;
            }
        }
    }
}
