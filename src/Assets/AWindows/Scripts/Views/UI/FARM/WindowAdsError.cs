/*
 * A window whose one button requests the base page through UI messages; outside play mode, Init
 * skips all setup.
 */
using CyreLor.FARM;
using CyreLor.UI.FARM;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM {
    public class WindowAdsError : Window {
        [SerializeField] Button btnAction;

        protected override void Init() {
            if (!Application.isPlaying)
                return;

            base.Init();
            btnAction.onClick.AddListener(() => { ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base); });
        }
    }
}
