/*
 * Adds the on or off state of a SearchFilterButtonView on the same GameObject to addressable
 * button analytics, read from its Selected flag when the event is sent.
 */
using Sydenor.UI.Common.Search;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public class AnalyticsComponentAddressableFilterButton : AnalyticsComponentAddressableButton
    {
        private SearchFilterButtonView filterButton;

        protected override void Awake()
        {
            base.Awake();
            filterButton = GetComponent<SearchFilterButtonView>();
        }

        protected override void SendAnalytics()
        {
            if (InteractionEventDataCollector == null) return;

            if (filterButton != null)
            {
                InteractionEventDataCollector.WithButtonStatus(filterButton.Selected ? "on" : "off");
            }
            
            base.SendAnalytics();
        }
    }
}
