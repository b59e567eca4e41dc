/*
 * Tracks the sun time bonus; Init subscribes UpdateSunBonus and calls it once, and that method
 * acts only on a sun's start or end. A start plays a sound, triples DOTween's global speed and
 * starts the icon-flipping coroutine once. An end restores the speed, temporarily halves current
 * slot income, starts a ten-second timer and requests the result page. During a sun, collected
 * income sends a copied coin icon out of the sun button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace CyreLor.UI {
    public class WindowSun: Window {
        #region INSPECTOR VARIABLES
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] int soundActivated = -1;
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] int soundDeactivated = -1;
        [SerializeField] Button btnSun = null;
        [SerializeField] Image sunIcon = null;
        #endregion

        #region PRIVATE VARIABLES        
        private DataTimeBonus bonusSun;
        /// <summary>
        /// Remembers whether the last update saw a sun in force, so start and end effects each run
        /// once per sun.
        /// </summary>
        private bool bonusActiveSun;
        /// <summary>
        /// Set once and never cleared, so the coroutine keeps running through later suns.
        /// </summary>
        private Coroutine scaleCoroutine;
        #endregion

        #region OVERRIDE METHODS
        protected override void Init() {
            if(!Application.isPlaying)
                return;

            base.Init();

            btnSun.onClick.AddListener(() => {
                Reaction(StaticType.UI, Message.RequestPage, Page.BonusSun);
            });

            bonusSun = GetData<DataTimeBonus>(ReferenceType.TimeBonuses, "timeBonuses.sun");
            bonusSun.OnChangedItem += UpdateSunBonus;
            // Called once directly so a sun still in force after a restart is seen to end.
            UpdateSunBonus();
        }
        #endregion


        private void UpdateSunBonus() {
            if(bonusSun.Left > 0) {
                // A change while the sun is already in force starts nothing again.
                if(bonusActiveSun)
                    return;
                bonusActiveSun = true;
                Sounds.Play(soundActivated);
                // One coroutine, started with the first sun, flips the icon while a sun is in
                // force and rests it between suns.
                if(scaleCoroutine == null)
                    scaleCoroutine = StartCoroutine(ScaleCoroutine());
                DOTween.GlobalTimeScale(3f);
            } else {
                if(bonusActiveSun) {
                    bonusActiveSun = false;
                    bonusSunInactiveTime = 0f;
                    Sounds.Play(soundDeactivated);
                    DOTween.GlobalTimeScale(1f);      
                    GetDatas<CyreLor.FARM.DataSlotsFarm>(ReferenceType.Slots).MultiplyCurrentIncomeTemporarily(.5f);
                    Reaction(StaticType.UI, Message.RequestPage, Page.SunResult);
                }
            }
        }

        IEnumerator ScaleCoroutine() {
            while (true) {
                yield return new WaitForSeconds(2 + GetRnd(8));
                if (bonusActiveSun)
                    sunIcon.transform.localScale = new Vector3(sunIcon.transform.localScale.x * -1, sunIcon.transform.localScale.y, 1);
                else
                    sunIcon.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// -1 means the timer is idle; UpdateSunBonus sets it to 0 when a sun ends.
        /// </summary>
        float bonusSunInactiveTime = -1f;
        private void Update() {
            if(!Application.isPlaying)
                return;
            if(bonusSunInactiveTime == -1f)
                return;
            bonusSunInactiveTime += Time.deltaTime;
            // After more than ten seconds of frame time the timer goes back to idle.
            if(bonusSunInactiveTime > 10f)
                bonusSunInactiveTime = -1f;
        }

        public override void Reaction(Message message, params object[] parameters) {
            base.Reaction(message, parameters);
            if(message == Message.IncomeCollected)
                if(bonusSun.Left > 0) {
                    CoinAnimation(parameters.Get<Image>(0));
                }
        }
        private void CoinAnimation(Image image) {
            // The copy keeps its world position under the sun button and goes first among its
            // siblings, so it draws behind the button's other children; the original is hidden.
            var icon = Instantiate(image, btnSun.gameObject.transform, true).rectTransform;
            icon.SetAsFirstSibling();
            image.gameObject.SetActive(false);
            var tween = DOTween.To(() => icon.anchoredPosition, x => icon.anchoredPosition = x, new Vector2(GetRnd(150, true), GetRnd(150, true)), .8f);
            // DOTween multiplies this scale by the global scale of 3 set during a sun, so the 0.8
            // s move runs at about 0.99 speed and lasts about 0.8 s.
            tween.SetTimeScale(.33f);
            tween.SetEase(Ease.InQuad);
            tween.OnComplete(() => {
                Destroy(icon.gameObject);
            });
        }
    }
}
