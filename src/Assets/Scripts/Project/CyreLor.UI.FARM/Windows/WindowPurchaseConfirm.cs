/*
 * Asks the user to confirm buying a shop item, then returns to the page it was opened from.
 * AfterShow takes the item from parameter 0 and the return page from parameter 1. The action
 * button buys the item with the window's payer and then requests the return page.
 */
using CyreLor.FARM;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
    public class WindowPurchaseConfirm : Window
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Button btnAction;

        private Page backTo;
        private IShopItemData data;

        protected override void Init()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            base.Init();

            btnAction.onClick.AddListener(Action);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Earlier listeners are removed on each show, so closing does not fire once for every
            // previous opening.
            btnClose.onClick.RemoveAllListeners();
            backTo = parameters.Get<Page>(1);
            btnClose.onClick.AddListener(() => { ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, backTo); });
            data = parameters.Get<IShopItemData>(0);
        }

        private void Action()
        {
            // The return page is requested right after Buy, without checking its outcome here.
            data.Buy(Payer, true);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, backTo);
        }
    }
}
