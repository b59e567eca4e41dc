using CyreLor.UI;
using TMPro;
using UnityEngine;

namespace CyreLor.COMMON
{
    /// <summary>
    /// The window shown while the game loads: it shows the progress, then opens the start page.
    /// </summary>
    public class WindowLoadingScreen : Window
    {
        [SerializeField] protected TextMeshProUGUI percentText;
        [SerializeField] protected string dataPrivacyBoolId = "";

        protected Page startPage = Page.Base;
        protected DataBool dataPrivacyPolicy;

        protected virtual void LoadingProgress(float progress)
        {
            percentText.SetText((int)(progress * 100) + "%");
        }

        protected virtual void ToNext()
        {
            Event(Message.RequestPage, startPage);
        }

        internal void Progress(float progress)
        {
            LoadingProgress(progress);
        }

        internal void Loaded()
        {
            ToNext();
        }
    }
}
