/*
 * Each time it opens, counts the shown value up from 0 to the farm's sun profits over 2.5 s,
 * playing a tick sound whenever the displayed text changes.
 */
using CyreLor;
using CyreLor.FARM;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace CyreLor.UI.FARM
{
    /// <summary>
    /// Window that shows info after collecting bonus sun.
    /// </summary>
    public class WindowSunResult : Window
    {
        [Header("Sounds")]
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] private int soundScoreUp = -1;

        [SerializeField] private Button btnAction = default;            //Button for close window
        [SerializeField] private TextMeshProUGUI val = default;         //TMP value for result via sun
        
        private DataFarm farm;                                          //Data of Farm
        private DataFarm Farm => farm == null ? farm = ExtensionsBase.GetDatas<DataFarm>(ReferenceType.Farm) : farm;
        private double percent = 0;                                             //Current bonus raised
        /// <summary>
        /// The setter redraws the label on every tween step and plays the sound only when the
        /// formatted text differs from the last one shown, so steps that format the same stay
        /// silent.
        /// </summary>
        private double Percent
        {
            get { return percent; }
            set
            {
                string resShow = value.ToFormatNumberFarm(3);
                if (resShow != resString)
                {
                    this.Sounds.Play(soundScoreUp);
                }
                percent = value;
                resString = resShow;
                val.SetText(resString);
            }
        }
        /// <summary>
        /// Holds the last text shown; it starts empty, so the first value shown plays the sound.
        /// </summary>
        private string resString = "";                                          //Cache

        override protected void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            base.Init();
            btnAction.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base));
        }

        override protected void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            // Resets to 0 so the count starts from zero each time the window opens.
            Percent = 0;
            // The tween reads and writes through Percent, so every step passes through the
            // setter's sound check.
            string tw = DOTween.To(() => { return Percent; }, x => { Percent = x; }, Farm.SunProfits, 2.5f);
            DOTween.SetEase(tw, Ease.OutCubic);
        }
    }
}
