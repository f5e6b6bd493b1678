/*
 * Base for app screens that, each time a screen appears, tells the logging manager which screen is
 * current and reports a screen view to UI analytics. Both managers are resolved from the IoC
 * container in Awake, so OnAppear relies on Awake having run first.
 */
using Sydenor.Backend.Logging;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.Common.Screens
{
    public class AppScreenController : ScreenControllerBase
    {
        protected ILoggingManager loggingManager;
        protected IUiAnalyticsManager uiAnalyticsManager;

        private string crashHandlerScreenName;

        /// <summary>
        /// Sealed here, so every screen controller derives from ScreenControllerBase through this
        /// class.
        /// </summary>
        protected sealed override void SingleInheritanceCertainty()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            loggingManager = Caliburn.Micro.IoC.Get<ILoggingManager>();
            uiAnalyticsManager = Caliburn.Micro.IoC.Get<IUiAnalyticsManager>();
            // The crash-handler name defaults to the GameObject name and is re-applied on every
            // OnAppear.
            crashHandlerScreenName = name;
        }

        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);
            
            loggingManager.SetScreenName(crashHandlerScreenName);
            
            SendScreenViewAnalytics();
        }

        /// <summary>
        /// Virtual so subclasses can change what is reported when the screen appears.
        /// </summary>
        protected virtual void SendScreenViewAnalytics()
        {
            uiAnalyticsManager.SendScreenView(name);
        }

        protected void SetCrashHandlerScreenName(string screenName)
        {
            // A null name falls back to the GameObject name for later OnAppear calls.
            crashHandlerScreenName = screenName ?? name;
            loggingManager.SetScreenName(screenName);
        }
    }
}
