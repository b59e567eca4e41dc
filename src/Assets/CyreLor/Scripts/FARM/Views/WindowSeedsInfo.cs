/*
 * Each time it opens, shows the seed weight bonus and that bonus multiplied by the current seeds,
 * both as percentages, and its close button returns to the Base page.
 */
using CyreLor;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace CyreLor.UI.FARM
{
    /// <summary>
    /// Window with seeds summary info.
    /// </summary>
    public class WindowSeedsInfo : Window
    {
        [SerializeField] private Button btnClose = default;                     //Button for close window
        [SerializeField] private TextMeshProUGUI value1 = default;              //TMP value for weight
        [SerializeField] private TextMeshProUGUI value2 = default;              //TMP value for result

        override protected void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            base.Init();
            btnClose.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base));
        }

        override protected void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            // The cast to int drops any fraction of the bonus, so 12.7 shows as 12.
            int weight = (int)ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(SettingName.Weight).Bonus;
            value1.SetText(weight + "%");
            // The result is weight times seeds; for example, a weight of 12 with 30 seeds shows
            // 360 with "%".
            value2.SetText(((weight * ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.seeds").Value).ToFormatNumberFarm(3)) + "%");
        }
    }
}
