/*
 * Adds addressable-view context to a button's interaction analytics. Start and Refresh find the
 * nearest IAddressableAnalyticView in the button's parents and record it in the interaction
 * collector. Unless that view is a screen section, they also record its parent addressable view.
 * On a press the button's GameObject name is added before the base class sends the event; with no
 * collector, nothing is sent and EventSent is not raised.
 */
using Sydenor.UI.Common.Search;
using PeldaRia.Analytics;
using UnityEngine;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public class AnalyticsComponentAddressableButton : AnalyticsComponentButton
    {
        private void Start()
        {
            if (InteractionEventDataCollector == null) return;

            Refresh();
        }

        /// <summary>
        /// Public so callers can re-read the addressable context after the hierarchy changes. Start
        /// checks for a null collector before calling it.
        /// </summary>
        public void Refresh()
        {
            var addressableAnalyticView = GetAddressableView();
            SetEventData(addressableAnalyticView);
        }

        protected override void SendAnalytics()
        {
            if (InteractionEventDataCollector == null) return;
            
            InteractionEventDataCollector.WithButtonName(button.name);
            
            base.SendAnalytics();
        }

        private void SetEventData(IAddressableAnalyticView addressableAnalyticView)
        {
            // Nothing is recorded when no addressable view is found in the parents or the view has
            // no AnalyticPath.
            if (addressableAnalyticView != null && addressableAnalyticView.AnalyticPath != null)
            {
                InteractionEventDataCollector.WithAddressable(addressableAnalyticView, button.transform.GetParentAnalyticsPath(3));

                if (addressableAnalyticView.AnalyticPath.AnalyticViewType != global::PeldaRia.Analytics.Model.AnalyticsComponentType.ScreenSection)
                {
                    var parentAddressable = ((MonoBehaviour)addressableAnalyticView).GetParentAddressableAnalyticsView();
                    InteractionEventDataCollector.WithParentAddressable(parentAddressable);
                }
            }
        }

        private IAddressableAnalyticView GetAddressableView()
        {
            return button.GetComponentInParent<IAddressableAnalyticView>();
        }
    }
}
