using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace CyreLor.UI.FARM
{
    /// <summary>
    /// Window shown when the silo is received.
    /// </summary>
    public class WindowSiloReceive : Window
    {
        [SerializeField] private Button btnClose = default;   //Button for close window
        [SerializeField] private Button btnAction = default;  //Button for action

        override protected void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            base.Init();
            // Closing leaves the silo offered: a tap on it shows this window again.
            btnClose.onClick.AddListener(() => ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base));
            btnAction.onClick.AddListener(Action);
        }
        override protected void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
        }

        private void Action()
        {
            // Sends the received message before switching back to the base page.
            ExtensionsBase.Reaction(StaticType.UI, Message.SiloReceived);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Base);
        }
    }
}
