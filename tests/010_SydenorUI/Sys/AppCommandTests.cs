/*
 * Tests that AppCommandDispatcher hands each command to the first registered processor whose
 * command type fits and rejects commands no processor takes. They also check that user processors
 * can be removed as a group while the others stay. A deep link is pushed through a LinkReceiver,
 * DeepLinkProcessor and SydenorDeeplinkResolver into the dispatcher; it stays pending until user
 * resolvers are set up, then turns into a start command. The last two tests parse go-to and
 * start-route URIs directly and read their parsed fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Analytics;
using Sydenor.Backend;
using Sydenor.Backend.Auth;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Career;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Network.SignalR;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent;
using Sydenor.Backend.Social;
using Sydenor.Backend.User;
using Sydenor.Backend.Event;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Auth.AuthService;
using IHttpRequestManager = Sydenor.Http.IHttpRequestManager;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.DeepLink.Receiver;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Http.UrlProvider.SydenorCom;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.AppCommand.Exception;
using Sydenor.Backend.Training.Command;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.Training.Command;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Sys
{
    /// <summary>
    /// App commands routed by the AppCommandDispatcher, and a deep link turned into the command
    /// it runs.
    /// </summary>
    [Collection("EngineLoop")]
    public class AppCommandTests
    {
        /// <summary>
        /// Processor that accepts any command assignable to T and keeps it, so a test can see which
        /// processor a dispatch reached.
        /// </summary>
        private sealed class Recorder<T> : AppCommandProcessorBase<T> where T : IAppCommand
        {
            /// <summary>
            /// Kept in arrival order; the deep-link test reads the second entry by index, so the
            /// order matters there.
            /// </summary>
            public readonly List<T> Processed = new List<T>();
            public override void Process(T command) => Processed.Add(command);
        }

        // A platform that opens links in the app.
        private sealed class LinkReceiver : BaseDeepLinkReceiver
        {
            /// <summary>
            /// Makes the protected OnDeepLinkReceived callable, standing in for a platform that
            /// delivers a URL to the app.
            /// </summary>
            public void Open(string url) => OnDeepLinkReceived(url);
        }

        [Fact]
        public void ACommandGoesToTheFirstProcessorThatAcceptsItAndOneNoneAcceptsFails()
        {
            // The catch-all UICommand recorder is registered before the LogoutCommand recorder, so
            // a LogoutCommand reaches only the first one.
            var dispatcher = new AppCommandDispatcher();
            var anyUi = new Recorder<UICommand>();
            var logout = new Recorder<LogoutCommand>();
            dispatcher.Register(anyUi);
            dispatcher.Register(logout);

            var command = new LogoutCommand();
            dispatcher.Dispatch(command);

            // The expected array is typed UICommand[] so it compares element by element with
            // anyUi's List<UICommand>.
            Assert.Equal(new UICommand[] { command }, anyUi.Processed);
            Assert.Empty(logout.Processed);
            // Neither registered processor accepts StartTrainingCommand; its null argument is
            // never used because no processor runs.
            var unhandled = new StartTrainingCommand(null);
            var error = Assert.Throws<AppCommandNotSupportedException>(() => dispatcher.Dispatch(unhandled));
            Assert.Same(unhandled, error.Command);
            // A second LogoutCommand processor is refused even though the first one never received
            // a command. Assert.Throws checks for exactly System.Exception, not a subclass.
            Assert.Throws<Exception>(() => dispatcher.Register(new Recorder<LogoutCommand>()));
        }

        [Fact]
        public void UserProcessorsGoAndTheOthersStay()
        {
            var dispatcher = new AppCommandDispatcher();
            var simulated = new Recorder<StartTrainingCommand>();
            var ui = new Recorder<UICommand>();
            // Marked as a user processor, so the call below removes it; the UICommand recorder is
            // registered normally and survives.
            dispatcher.RegisterAsUserProcessor(simulated);
            dispatcher.Register(ui);

            dispatcher.UnregisterUserProcessors();

            Assert.Throws<AppCommandNotSupportedException>(() => dispatcher.Dispatch(new StartTrainingCommand(null)));
            // NavigateToStartUpScreenCommand still reaches the normally registered UICommand
            // recorder after the user processors are removed.
            dispatcher.Dispatch(new NavigateToStartUpScreenCommand());
            Assert.Single(ui.Processed);
        }

        [Fact]
        public async Task ALinkToStartARouteWaitsForTheUserThenDispatchesTheRideAndATutorialLinkItsTutorial()
        {
            // The engine loop, default UI services and a config loaded from an empty string are
            // prepared before any deep-link object is built.
            UnityEngine.EngineLoop.RunFrame();
            UIRig.UseDefaultServices();
            AppConfig.LoadForTests(string.Empty);
            var messenger = new EventAggregator();
            var dispatcher = new AppCommandDispatcher();
            var rides = new Recorder<StartTrainingCommand>();
            dispatcher.Register(rides);
            var receiver = new LinkReceiver();
            var links = new DeepLinkProcessor(receiver, messenger, Fake.Of<IAnalyticEventManager>());
            var urls = new SydenorUrlProvider(new SydenorComUrlComposer(),
                new RidersPortalUrlComposer(Fake.Of<IHttpRequestManager>(), Fake.Of<IOAuthTokenProvider>()),
                new AccountPortalUrlComposer(Fake.Of<IHttpRequestManager>(), Fake.Of<IOAuthTokenProvider>()));
            // The state machine fake always reports the Dashboard state, and the login manager is
            // a bare fake.
            var resolver = new SydenorDeeplinkResolver(messenger, links, new WindowsPlatformMethods(null),
                Fake.Of<IAppStateMachine>(("GetCurrentState", _ => AppState.Dashboard)), urls, dispatcher, Fake.Of<ILoginManager>());

            // route-id=42 in this link becomes the RouteId checked after sign-in.
            receiver.Open("com.sydenor://start-route?route-id=42");
            // Each refresh is followed by a frame so that any work queued to the engine loop also
            // runs before the asserts.
            await resolver.RefreshAsync();
            UnityEngine.EngineLoop.RunFrame();

            // Before sign-in the link stays pending.
            Assert.True(links.HasPendingDeepLink);
            Assert.Empty(rides.Processed);

            // Until these user resolvers are installed and enabled below, the resolver keeps the
            // link in DeepLinkProcessor as pending.
            resolver.InitializeUserResolvers(Fake.Of<IEventManager>(), Fake.Of<IChallengeManager>(), Fake.Of<IFriendManager>(), Fake.Of<IWorkoutManager>(),
                new SocialManager(Fake.Of<IBffSocialClient>(), Fake.Of<IUserProfileManager>(),
                    new CareerManager("fb-1", Fake.Of<IBffAchievementClient>(), Fake.Of<IBffCareerClient>(), Fake.Of<IHttpRequestManager>(), Fake.Of<IOAuthTokenProvider>()),
                    messenger, new ServerEventHub(Fake.Of<ISignalRProvider>(), messenger)));
            resolver.SetUserDeeplinkResolvingAbility();
            // A refresh after enabling user resolution consumes the pending link and dispatches
            // one StartTrainingCommand to the rides recorder.
            await resolver.RefreshAsync();
            UnityEngine.EngineLoop.RunFrame();

            Assert.False(links.HasPendingDeepLink);
            Assert.Equal(42, Assert.Single(rides.Processed).TrainingSettings.RouteId);

            // A signed-in user's link to the tutorial ride starts it.
            receiver.Open("com.sydenor://start-tutorial-ride");
            await resolver.RefreshAsync();
            UnityEngine.EngineLoop.RunFrame();
            // Index 1 is the tutorial command. The StartTrainingCommand recorder accepted it,
            // while IsType requires the exact StartTutorialCommand type.
            Assert.True(Assert.IsType<StartTutorialCommand>(rides.Processed[1]).TrainingSettings.Tutorial);
            resolver.Dispose();
            links.Dispose();
        }

        [Fact]
        public void TheRouteTabLinkOfARouteLinkIsTheDashboardsAddress()
        {
            // ShowRouteResolver opens the routes tab by this go-to link before the route's detail; the
            // go-to resolver navigates to a dashboard address, which the dashboard checks by its path.
            var link = new Sydenor.Backend.ContentProvider.Deeplink.GoToAddressDeeplinkMessage(
                new Uri("com.sydenor://go-to?path=DashboardScreen&parameters[active-tab]=RouteTab"));

            // path=DashboardScreen selects ScreenType.DashboardScreen, and
            // parameters[active-tab]=RouteTab is read back through GetParameter("active-tab").
            var address = Assert.IsAssignableFrom<Sydenor.Backend.ContentProvider.IScreenAddress>(link.Address);
            Assert.Equal((Sydenor.Backend.ContentProvider.ScreenType.DashboardScreen, nameof(Sydenor.Backend.ContentProvider.ScreenType.DashboardScreen), "RouteTab"),
                (address.ScreenType, address.Path, address.GetParameter("active-tab")));
        }

        [Fact]
        public void AParameterWithoutAValueBeforeTheRouteIdLeavesTheRouteLinkWhole()
        {
            // The valueless "shared" parameter comes first, and route-id is still parsed as 42.
            var link = new Sydenor.Backend.Route.DeepLink.StartRouteDeepLinkMessage(new Uri("com.sydenor://start-route?shared&route-id=42"));

            Assert.Equal(42, link.RouteId);
        }
    }
}
