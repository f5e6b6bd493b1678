// Stand-in for UnityEngine.UI.Toggle (the engine's UI module): an on/off selectable. A click or
// submit flips it; setting isOn invokes onValueChanged when the value changes; in a ToggleGroup,
// turning one on turns the others off, and the last one on stays on unless the group allows all
// off. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool isOnField;
        private ToggleGroup groupField;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public Graphic graphic { get; set; }

        public ToggleGroup group
        {
            get => groupField;
            set
            {
                if (groupField == value)
                    return;
                groupField?.UnregisterToggle(this);
                groupField = value;
                if (value != null && IsActive())
                {
                    value.RegisterToggle(this);
                    if (isOnField)
                        value.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get => isOnField;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();

        protected override void OnEnable()
        {
            base.OnEnable();
            if (groupField != null)
            {
                groupField.RegisterToggle(this);
                if (isOnField)
                    groupField.NotifyToggleOn(this);
            }
        }

        protected override void OnDisable()
        {
            groupField?.UnregisterToggle(this);
            base.OnDisable();
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }

        private void Set(bool value, bool sendCallback)
        {
            if (isOnField == value)
                return;
            isOnField = value;
            if (groupField != null && groupField.isActiveAndEnabled && IsActive())
            {
                // The group keeps one on unless it allows all off.
                if (isOnField || (!groupField.AnyTogglesOn() && !groupField.allowSwitchOff))
                {
                    isOnField = true;
                    groupField.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback)
                onValueChanged.Invoke(isOnField);
        }
    }
}
