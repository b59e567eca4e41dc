// Stand-in for UnityEngine.UI's Toggle: an on/off switch, optionally in a ToggleGroup.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => on;
            // Unlike Unity, a grouped toggle can be set off here while no other toggle is on.
            set
            {
                if (on == value) return;
                on = value;
                if (on && toggleGroup is not null) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                if (ReferenceEquals(toggleGroup, value)) return;
                toggleGroup?.UnregisterToggle(this);
                toggleGroup = value;
                if (value is null) return;
                value.RegisterToggle(this);
                if (on) value.NotifyToggleOn(this);
            }
        }

        /// <summary>
        /// Any pointer button counts here; Unity toggles only on the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            if (toggleGroup is not null) isOn = true;
            else isOn = !isOn;
        }

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            var s = (Toggle)source;
            on = s.on;
            toggleGroup = cloner.Remap(s.toggleGroup) as ToggleGroup;
            toggleGroup?.RegisterToggle(this);
        }
    }
}
