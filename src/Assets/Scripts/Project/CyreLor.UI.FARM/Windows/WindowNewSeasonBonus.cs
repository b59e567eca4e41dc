/*
 * Plays a counting animation of the new-season bonus percentage. Init reads the per-unit bonus
 * from the weight summary once and plays the market sound. Each AfterShow resets the percentage to
 * zero and tweens it up to that bonus multiplied by the current seeds amount. Every tween step
 * goes through the Percent setter, which updates the label and plays the score sound whenever the
 * formatted text changes.
 */
using CyreLor.FARM;
using CyreLor.Sound;
using TMPro;
using UnityEngine;

namespace CyreLor.UI.FARM
{
    public class WindowNewSeasonBonus : Window
    {
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        [SerializeField] private int soundMarket = -1;
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        [SerializeField] private int soundScoreUp = -1;
        [SerializeField] private TextMeshProUGUI val;

        /// <summary>
        /// Last text written to the label; comparing against it limits the score sound to steps
        /// that change the visible text.
        /// </summary>
        private string resString = "";
        private DataResource seeds;
        /// <summary>
        /// Per-seed bonus, cast to int in Init; it is read only once, at initialisation.
        /// </summary>
        private int oneBonus;
        private double percent;
        private DataResource Seeds
        {
            get
            {
                if (seeds == null)
                {
                    seeds = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.seeds");
                }
                return seeds;
            }
        }

        private double Percent
        {
            get
            {
                return percent;
            }
            set
            {
                string str = value.ToFormatNumberFarm(3) + "%";
                if (str != resString)
                {
                    Sounds.Play(soundScoreUp);
                }
                percent = value;
                resString = str;
                val.SetText(resString);
            }
        }

        protected override void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.Init();

            oneBonus = (int)ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(SettingName.Weight).Bonus;
            Sounds.Play(soundMarket);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Setting zero first also rewrites the label at once, and plays the sound if the
            // previous text differed.
            Percent = 0;
            CyreLorGetter<double> get = () => { return Percent; };
            System.Action<double> set = (x) => { Percent = x; };
            // Target is oneBonus times seeds. For example, 2 per seed with 50 seeds counts from 0
            // to 100 over 2.5 seconds, after a 0.6 second delay, easing out.
            var tween = DOTween.To(get, set, oneBonus * Seeds.Value, 2.5f);
            DOTween.SetDelay(tween, 0.6f);
            DOTween.SetEase(tween, Ease.OutCubic);
        }
    }
}
