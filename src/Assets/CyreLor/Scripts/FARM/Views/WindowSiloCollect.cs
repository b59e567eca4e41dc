/*
 * Shows the silo's idle profit and collects it, either once or through the daily double price.
 * Each collection first sends SiloCollect with the tapped silo's RectTransform so WindowResources
 * plays its burst from there. The window then returns to the Base page.
 */
using CyreLor;
using CyreLor.FARM;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace CyreLor.UI.FARM
{
    /// <summary>
    /// Window with information of profit for collecting.
    /// </summary>
    public class WindowSiloCollect : Window
    {
        [SerializeField] private Button btnClose = default;                                             //Button for close window
        [SerializeField] private Button btnCollect = default;                                           //Button for collecting reward
        [SerializeField] private Button btnDouble = default;                                            //Button for getting double reward via ads
        [SerializeField] private TextMeshProUGUI val = default;                                         //TMP value for total income profit

        /// <summary>
        /// Set on each show from the button passed in, and sent with every SiloCollect message.
        /// </summary>
        private RectTransform siloObject;                                               //RectTransform of object from silo for event
        private DataFarm farm;                                                          //Farm data
        private DataFarm Farm => farm == null ? farm = ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm) : farm;

        override protected void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            base.Init();
            btnClose.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base));
            btnCollect.onClick.AddListener(Collect);
            btnDouble.onClick.AddListener(Double);
        }

        override protected void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            // Shows the profit once when the window opens; it is not refreshed while the window
            // stays open.
            val.SetText(ExtensionsBase.GetDatas<DataSilos>(ReferenceType.Silos).IdleProfit.ToFormatNumberFarm(3));
            // The first parameter must be the tapped silo button, whose RectTransform is where the
            // animation starts.
            siloObject = parameters.Get<Button>(0).GetComponent<RectTransform>();
        }

        private void Collect()
        {
            // The animation message goes out before Collect(1) changes the silo data.
            ExtensionsBase.Reaction(StaticType.UI, Message.SiloCollect, siloObject);
            ExtensionsBase.GetDatas<DataSilos>(ReferenceType.Silos).Collect(1);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base);
        }

        private void Double()
        {
            // If Check fails, nothing is collected, but the window still returns to Base.
            if (Farm.Reference.DailyDoublePrice.Check(Payer, 1))
            {
                // AdsResult is passed as the callback for when payment finishes; Base is requested
                // right after Pay returns.
                Farm.Reference.DailyDoublePrice.Pay(Payer, AdsResult, 1);
            }
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base);
        }

        private void AdsResult(bool result)
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.SiloCollect, siloObject);
            // A true result collects with multiplier 2, anything else with 1, so the profit is
            // collected either way.
            ExtensionsBase.GetDatas<DataSilos>(ReferenceType.Silos).Collect(result ? 2 : 1);
        }
    }
}
