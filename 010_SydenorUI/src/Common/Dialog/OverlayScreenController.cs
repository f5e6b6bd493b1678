/*
 * Screen controller for an overlay screen. When its address changes, it sends screen-view
 * analytics and sets the crash handler screen name, but only while the component is active and the
 * screen is on top.
 */
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Screens;

namespace Sydenor.UI.Common.Dialog
{
    public class OverlayScreenController : AppScreenController
    {
        private OverlayScreenWithNavigation screen;
        
        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<OverlayScreenWithNavigation>();
        }

        public void OnAddressChanged()
        {
            if (isActiveAndEnabled && screen.IsOnTop)
            {
                SendScreenViewAnalytics();
                SetCrashHandlerScreenName();
            }
        }
        
        protected override void SendScreenViewAnalytics()
        {
            uiAnalyticsManager.SendScreenView(screen.AnalyticPath);
        }
        
        private void SetCrashHandlerScreenName()
        {
            // Nothing is reported to the crash handler while the screen has no address.
            var iAddressableScreen = screen as IAddressableScreen;
            if (iAddressableScreen.Address == null)
            {
                return;
            }
            SetCrashHandlerScreenName(iAddressableScreen.Address.ToString());
        }
    }
}
