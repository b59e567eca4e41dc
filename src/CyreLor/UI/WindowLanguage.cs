/*
 * Language picker: each show lists the localization's available languages as buttons, and a pick
 * sets that language and returns to Settings. The scene's button is both the first entry and the
 * template. Extra buttons are cloned next to it and kept for later shows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowLanguage : Window
    {
        [SerializeField] private Button buttonPrefab;
        [SerializeField] private Button btnClose;

        private List<Button> buttons = new List<Button>();
        private List<SystemLanguage> langs = new List<SystemLanguage>();
        protected override void Init()
        {
            base.Init();
            if (!Application.isPlaying)
            {
                return;
            }

            btnClose.onClick.AddListener(() =>
            {
                StaticType.UI.Reaction(Message.RequestPage, Page.Settings);
            });
        }

        protected override void AfterShow(params object[] parameters)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.AfterShow(parameters);

            langs = StaticType.Localization.Instance<ILocalization>()
                .GetAvailableLanguages();

            if (buttons.Count == 0)
            {
                // The template itself fills slot 0, so n languages need n − 1 clones.
                buttons.Add(buttonPrefab);
            }

            Button button = null;

            for (int i = 0; i < langs.Count; i++)
            {
                if (buttons.Count > i)
                {
                    button = buttons[i];
                }
                else
                {
                    button = Instantiate(buttonPrefab.gameObject,
                        buttonPrefab.transform.parent).GetComponent<Button>();
                    buttons.Add(button);
                }

                // A fresh copy per iteration; capturing i itself would give every listener the
                // loop's final value.
                int k = i;
                button.transform.GetChild(0).GetComponent<TextMeshProUGUI>()
                    .SetText(("language_" + langs[i].ToString()).Translate());
                // Buttons are reused across shows, so old listeners are cleared before the new one
                // is added.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => OnPick(k));
            }
        }

        /// <summary>
        /// Indexes langs as read in the latest show.
        /// </summary>
        private void OnPick(int i)
        {
            StaticType.Localization.Instance<ILocalization>().SetSystemLanguage(langs[i]);
            StaticType.UI.Reaction(Message.RequestPage, Page.Settings);
        }
    }
}
