using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.DashboardTutorial;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    /// <summary>
    /// Resolver for deep links that start the app tour on the dashboard.
    /// </summary>
    public class StartAppTourResolver : DeepLinkMessageResolverBase<StartAppTourDeepLinkMessage>
    {
        protected override void Resolve(StartAppTourDeepLinkMessage message)
        {
            // The dashboard opens on its default tab before the tutorial is pushed, so the tour
            // runs on top of the dashboard.
            Screens.NavigateTo(new DashboardScreenAddress(default(DashboardScreenTab)));
            Screens.Push(Screens.Create<DashboardTutorialScreen>());
        }
    }
}
