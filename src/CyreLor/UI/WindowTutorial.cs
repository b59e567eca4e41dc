/*
 * Adds nothing to Window except skipping base setup outside play mode.
 */
using TMPro;
using UnityEngine;

namespace CyreLor.UI {
    public class WindowTutorial: Window {
        protected override void Init() {
            if(!Application.isPlaying)
                return;
            base.Init();
        }
    }
}
