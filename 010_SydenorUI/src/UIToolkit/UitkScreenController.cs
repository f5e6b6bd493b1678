using Caliburn.Micro;
using NLog;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Logging;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements;

namespace Sydenor.UI.UIToolkit
{
    /// <summary>
    /// MonoBehaviour responsible for managing view setup, garbage collection, event subscription and screen analytics for sub-classed screens.
    /// We are trying to keep MonoBehaviours which are being instantiated by IScreensManager to a minimum amount, and use the IoC where possible.
    /// https://stackoverflow.com/questions/31137765/instantiating-monobehaviour-using-new-keyword
    /// </summary>
    public class UitkScreenController : UnityEngine.MonoBehaviour
    {
        protected static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Common screen - used to obtain ScreenAnalytics, future overlay calculation, etc
        /// </summary>
        protected UitkScreen baseScreen;

        /// <summary>
        /// Name of the current screen used for the crash handler
        /// </summary>
        private string crashHandlerScreenName;

        /// <summary>
        /// IoC managed resources
        /// </summary>
        protected IEventAggregator messenger;
        protected ILoggingManager loggingManager;
        protected IUiAnalyticsManager uiAnalyticsManager;
        protected IFeatureFlagManager bhm;

        /// <summary>
        /// Returns true if UI element was destroyed.
        /// Usage: asynchronous methods inside a screen controller that should be aborted if the controller is destroyed.
        /// (Unity MonoBehaviours return null if destroyed and accessed by variable, so we need to use a method).
        /// Example from IsConnected method of ConnectionManager: 
        /// if (onConnectionCheckCompleted != null && !onConnectionCheckCompleted.IsDestroyed)) before calling the method
        /// </summary>
        public bool IsDestroyed => gameObject == null;

        /// <summary>
        /// Subclasses that override Awake must call this first, because OnAppear and the analytics
        /// helpers rely on the services and base screen resolved here.
        /// </summary>
        protected virtual void Awake()
        {
            baseScreen = GetComponent<UitkScreen>();

            // IoC services
            messenger = IoC.Get<IEventAggregator>();
            loggingManager = IoC.Get<ILoggingManager>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
            bhm = IoC.Get<IFeatureFlagManager>();

            // store default name for crash handler
            crashHandlerScreenName = name;
        }

        /// <summary>
        /// Handles view manager (crash handler) and screen analytics.
        /// Subscribed event aggregator handlers should never be called before OnAppear
        /// </summary>
        /// <param name="pushed">Screen push (not push forward)?</param>
        public virtual void OnAppear(bool pushed)
        {
            // Register screen name for crash handler and screen analytics
            loggingManager.SetScreenName(crashHandlerScreenName);
            // Sent on every appear, including when the screen is shown again after being covered,
            // so each return counts as a new view.
            SendScreenViewAnalytics();

            // Subscribe IHandle<> event aggregator handlers
            if (this is IHandle)
            {
                // Only controllers implementing IHandle are subscribed, so handlers cannot fire
                // before the first OnAppear.
                messenger?.SubscribeBeginOnUIThread(this);
            }

            // UX check tooltips setup for newly showed screen elements
            if (!pushed)
            {
                // Tooltip checks run only when the screen is shown without a push, and only while
                // the UxCheckTooltips flag is on.
                RefreshOnScreenElementAnalytics();
            }
        }

        /// <summary>
        /// Handles un-subscribing IHandle<> event aggregator handlers
        /// </summary>
        public virtual void OnClose()
        {
            // Unsubscribing is done for every controller, whether or not it was subscribed in
            // OnAppear.
            messenger?.Unsubscribe(this);
        }

        /// <summary>
        /// Sets the name of the screen used when the application crashes.
        /// </summary>
        /// <param name="screenName"></param>
        protected void SetCrashHandlerScreenName(string screenName)
        {
            // A null name falls back to the GameObject name for the stored value, but the logging
            // manager is still given the argument as passed.
            crashHandlerScreenName = screenName ?? name;
            loggingManager.SetScreenName(screenName);
        }

        /// <summary>
        /// Parse screen address - defaults to Regular, if no custom sub-type provided
        /// </summary>
        public void SetScreenAddress(Sydenor.Backend.ContentProvider.IScreenAddress address)
        {
            var addressScreenType = address.ScreenType.ToString();
            // When the address type matches the screen name it is not repeated, so "Home" stays
            // "Home" and a different type gives "Home(type Detail)".
            var screenName = addressScreenType == baseScreen.name ? baseScreen.name : $"{baseScreen.name}(type {addressScreenType})";
            // The address is formatted with the "C" format specifier and appended after a colon,
            // for example "Home: " followed by that formatted address.
            SetCrashHandlerScreenName($"{screenName}: {address:C}");
        }

        protected void SendScreenViewAnalytics()
        {
            uiAnalyticsManager.SendScreenView(baseScreen.ScreenAnalytics);
        }

        /// <summary>
        /// Check analytics of all on screen elements with code description with tooltips
        /// </summary>
        private void RefreshOnScreenElementAnalytics()
        {
            if (bhm.GetBool(FeatureFlag.UxCheckTooltips))
            {
                // Tiles are found by the "tile-instance" class and read from userData; elements
                // whose userData is not a Tile are skipped.
                UQueryExtensions.Query(baseScreen.RootVisualElement, className: "tile-instance")
                    .ForEach(ve => (ve.userData as Common.Elements.Tiles.Tile)?.SetUpViewAnalyticsCheck());
            }
        }
    }
}
