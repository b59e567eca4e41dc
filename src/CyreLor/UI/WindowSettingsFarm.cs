/*
 * Settings menu whose buttons only send UI messages: back to the base page, open statistics or
 * language, or restore purchases. No listeners are added outside play mode.
 */
using CyreLor.FARM;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowSettingsFarm : Window
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Button btnLanguage;
        [SerializeField] private Button btnStat;
        [SerializeField] private Button btnPurchases;

        protected override void Init()
        {
            base.Init();
            if (!Application.isPlaying)
            {
                return;
            }

            btnStat.onClick.AddListener(() =>
            {
                // Page.Settings goes along as an extra argument to the page request; the language
                // page's close button also leads back to Settings.
                StaticType.UI.Reaction(Message.RequestPage, Page.Stat, Page.Settings);
            });

            btnClose.onClick.AddListener(() =>
            {
                StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            });

            btnPurchases.onClick.AddListener(() =>
            {
                StaticType.UI.Reaction(Message.RestoreTransactions);
            });

            btnLanguage.onClick.AddListener(() =>
            {
                StaticType.UI.Reaction(Message.RequestPage, Page.Language, Page.Settings);
            });
        }

        protected override void AfterShow(params object[] parameters)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.AfterShow(parameters);
        }
    }
}
