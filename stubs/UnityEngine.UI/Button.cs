// Stand-in for UnityEngine.UI's Button: raises onClick when clicked while usable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => clicked;
            set => clicked = value ?? new ButtonClickedEvent();
        }

        /// <summary>
        /// Any pointer button clicks here; Unity clicks only on left.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            clicked.Invoke();
        }
    }
}
