/*
 * Sends an interaction analytics event when its Button is clicked with the left mouse button or
 * submitted, then raises EventSent. Update caches the button's active and interactable state from
 * the last frame. Press uses that cache so it still accepts a press that turned the button off
 * during the same frame.
 */
using System;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public class AnalyticsComponentButton : AnalyticsInteractionComponentBase, IPointerClickHandler, ISubmitHandler
    {
        protected Button button;
        private bool wasActive;
        private bool wasInteractable;
        private bool buttonInit;

        public event EventHandler EventSent;

        /// <summary>
        /// Throws when no Button is on the same GameObject. buttonInit stops a second Awake call
        /// from fetching the button again.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (buttonInit) return;

            button = GetComponent<Button>();
            if (button == null) throw new NullReferenceException($"button not found {gameObject.name} {GetType()}");
            
            buttonInit = true;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            if (button == null || eventData.button != PointerEventData.InputButton.Left)
                return;

            Press();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            if (button == null)
                return;

            Press();
        }

        private void Update()
        {
            wasActive = buttonInit && button.IsActive();
            wasInteractable = buttonInit && button.IsInteractable();
        }

        private void Press()
        {
            // A press is ignored only when the button was inactive both last frame and now, or
            // non-interactable both last frame and now. For example, a button that was active last
            // frame but has just been deactivated still sends.
            if (((!wasActive && !button.IsActive()) || (!wasInteractable && !button.IsInteractable())) || !buttonInit)
            {
                return;
            }

            SendAnalytics();
        }

        protected virtual void SendAnalytics()
        {
            var eventDataCollector = InteractionEventDataCollector;
            if (eventDataCollector != null)
            {
                eventDataCollector.SendAsync().AsyncCall();
            }

            OnEventSent();
        }

        private void OnEventSent()
        {
            EventSent?.Invoke(this, EventArgs.Empty);
        }
    }
}
