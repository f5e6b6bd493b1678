/*
 * Sends UI analytics from two UI systems: MonoBehaviour views, tiles and screens on one side, and
 * UI Toolkit buttons, toggles and visual elements on the other. Collectors can be created for
 * custom view and interaction events. The generic senders require views to be MonoBehaviours, and
 * the addressable ones also require IAddressableAnalyticView. Every UI Toolkit method returns a
 * Task.
 */
using System.Threading.Tasks;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.UI.Common.Content.SwimLane;
using Sydenor.UI.UIToolkit;
using PeldaRia.Analytics;
using PeldaRia.UI.Analytics.Basic;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public interface IUiAnalyticsManager
    {
        ScreenViewAnalyticsEventDataCollector CreateViewDataCollector();
        InteractionAnalyticsEventDataCollector CreateInteractionDataCollector();
        void SendTileView(TileContainerView tileView);
        void SendView<T>(T addressableView) where T : MonoBehaviour, IAddressableAnalyticView;
        void SendScreenView(IAddressableViewAnalyticsData namedViewAnalyticsData);
        void SendScreenView(string name);
        void SendAddressableInteraction<T>(T view, string interactionName = null, string status = null, bool viewNameInclude = false)
            where T : MonoBehaviour, IAddressableAnalyticView;
        
        void SendInteraction<T>(T view, string interactionName = null, string status = null)
            where T : MonoBehaviour;

        //Send analytics event from UIToolkit
        Task Fire(string uiId, string interactionId);
        /// <summary>
        /// Overload that also takes the owning UitkScreen, unlike Fire.
        /// </summary>
        Task FireAnalytics(string uiId, string interactionId, UitkScreen screen);
        Task FireAnalytics(Button button, string analyticsName = null);
        /// <summary>
        /// Takes the toggle's new value as well as the toggle itself.
        /// </summary>
        Task FireAnalytics(Toggle toggle, bool newValue, string analyticsName = null);
        Task FireAnalytics(VisualElement ve, string analyticsName = null);
        Task FireAnalytics(VisualElement ve, ITileAnalyticsData analyticsData);
        Task FireViewAnalytics(VisualElement ve, ITileAnalyticsData analyticsData);
    }
}
