/*
 * Drives the dashboard, a route's detail, a power control workout's detail and the global
 * challenge's detail from their shipped markup inside a UIRig. A fake content provider answers
 * each request by looking up the requested address's path in the content dictionary. Each test
 * fills that dictionary before opening a screen, and may swap entries, or the whole provider,
 * partway through to stand for reloads, failed refreshes or slow answers. The constructor also
 * seeds, by reflection, the controller's status bar data and the container views component.
 * Assertions read the text of visible elements under the screen's content area.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Caliburn.Micro;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Container.Builder;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.GlobalChallenge.Content;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Http.Downloader;
using Sydenor.Start;
using Sydenor.UI;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Dashboard;
using Sydenor.UI.UIToolkit.Detail;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Detail
{
    /// <summary>
    /// The dashboard, a route's and the global challenge's detail pages from the views that ship:
    /// opened through the app's own navigation, each shows the containers that the content provider
    /// hands it, built by the app's container builders from the backend's contract data.
    /// </summary>
    [Collection("EngineLoop")]
    public class DashboardTests : IDisposable
    {
        private readonly UIRig rig;
        /// <summary>
        /// Keyed by address path. A path with no entry makes the fake's lookup throw
        /// KeyNotFoundException, and a null value is what the retry test uses for a failed refresh.
        /// </summary>
        private readonly Dictionary<string, IContentContainer> content = new Dictionary<string, IContentContainer>();

        public DashboardTests()
        {
            // Both screen types are registered with the markup read by Screen, so pushing either
            // address builds the view that ships.
            rig = new UIRig(Screen<DashboardContentScreen>(), Screen<DetailContentScreen>());
            // The provider is looked up in rig.Services. The grid test later replaces this entry
            // with one that answers after a delay.
            rig.Services[typeof(IContentProvider)] = Fake.Of<IContentProvider>(
                ("GetContentContainerAsync", args => Task.FromResult(content[((IAddressable)args[0]).Path])));
            // What UIController sets up after a sign-in: the status bar's data (here with nothing loaded).
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext))
                .SetValue(rig.Controller, RuntimeHelpers.GetUninitializedObject(typeof(StatusBarContext)));
            // The boot scene's container views.
            typeof(UitkContainerViews).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Unity calls Awake only when the object becomes active, so the object starts inactive
            // and its container assets are set before it is switched on.
            var views = new GameObject("ContainerViews");
            views.SetActive(false);
            UIRig.Set(views.AddComponent<UitkContainerViews>(), "containerAssets", Views.All("Containers"));
            views.SetActive(true);
        }

        public void Dispose() => rig.Dispose();

        /// <summary>
        /// Reads the markup from Screens/&lt;class name&gt;.uxml under the views folder, so each
        /// view file must carry its screen class's exact name.
        /// </summary>
        private static (Type, string) Screen<T>() =>
            (typeof(T), File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", typeof(T).Name + ".uxml")));

        /// <summary>
        /// Runs the app's route builder on contract data as the backend would send it. Every
        /// container built here carries the route detail path with route-id 7, whatever RouteId the
        /// data holds.
        /// </summary>
        private static IContentContainer Route(ContentDataContainerType type, object data) =>
            new RouteContainerBuilder().Build(new ContentDataContainerContractData
            {
                Address = new ContentAddress { Path = "RouteDetailScreen", Parameters = new Dictionary<string, string> { ["route-id"] = "7" } },
                EntityType = ContentEntityType.Route,
                DataContainerType = type,
                Data = data,
            });

        /// <summary>
        /// The entity type is appended to the path, so the header, progress, reward and leaderboard
        /// containers each get their own path.
        /// </summary>
        private static IContentContainer GlobalChallenge(ContentEntityType entity, ContentDataContainerType type, object data) =>
            new GlobalChallengeContainerBuilder().Build(new ContentDataContainerContractData
            {
                Address = new ContentAddress { Path = "dashboard/detail/global-challenge/" + entity, Parameters = new Dictionary<string, string>() },
                EntityType = entity,
                DataContainerType = type,
                Data = data,
            });

        /// <summary>
        /// Pushes the address, runs ten frames so the pushed screen can ask for and show its
        /// content, and returns the top screen. The cast throws if the top screen is not a
        /// UitkScreen.
        /// </summary>
        private UitkScreen Open(IScreenAddress address)
        {
            Screens.Push(address);
            UIRig.Frames(10);
            return (UitkScreen)rig.Stack.TopScreen;
        }

        /// <summary>
        /// Filters on each element's own resolved display. Display is not inherited, so text inside
        /// a hidden ancestor is still listed.
        /// </summary>
        private static List<string> Texts(VisualElement root) =>
            root.Query<TextElement>().Where(t => t.resolvedStyle.display != DisplayStyle.None).ToList().Select(t => t.text).ToList();

        [Fact]
        public void TheDashboardAndARoutesDetailShowTheirContainers()
        {
            var dashboard = new DashboardScreenAddress(DashboardScreenTab.HomeTab);
            // A swim lane on the home tab holding one route tile, with a large-style title.
            var lane = new SwimLaneContainer(dashboard, new List<IContentContainer> { Route(ContentDataContainerType.Tile, new RouteTileViewModelContractData { RouteId = 7, Name = "Col de Test" }) },
                metaData: new ContentContainerMetaData(new CompositeContainerMetaData { Title = "Popular routes", PresentationStyle = PresentationStyle.Large }));
            content[dashboard.Path] = new PageCompositeContentContainer(dashboard, new List<IContentContainer> { lane });
            var route = new RouteDetailScreenAddress(7);
            content[route.Path] = new PageCompositeContentContainer(route, new List<IContentContainer>
            {
                Route(ContentDataContainerType.Header, new RouteHeaderViewModelContractData { RouteId = 7, Name = "Col de Test", Description = "A long climb.", DistanceMeters = 12_000, Accessibility = RouteAccessibility.Public, CreatedBy = new CreatedByContractData { FirebaseUid = "u2", UserName = "bob" } }),
                Route(ContentDataContainerType.Table, new RouteTableViewModelContractData { AscendedMeters = 800, AvgPercent = 6.5, CountryCodeIso = "FR" }),
            });

            var home = Open(dashboard);
            Assert.IsType<DashboardContentScreen>(home);
            // The lane's title "Popular routes" is expected in upper case.
            Assert.Contains("POPULAR ROUTES", Texts(home.RootVisualElement.Q(className: "dynamic-content")));

            var detail = Open(route);
            Assert.IsType<DetailContentScreen>(detail);
            var shown = Texts(detail.RootVisualElement.Q(className: "dynamic-content"));
            // One container instance each for the header and the table.
            Assert.Equal(2, detail.RootVisualElement.Query(className: "detail-container-instance").ToList().Count);
            Assert.Contains("COL DE TEST", shown);
            Assert.Contains("bob", shown);
            // 12_000 m is expected as 12.00 km. Only the start and end are checked, so the
            // separator before the unit does not matter.
            Assert.Contains(shown, t => t.StartsWith("12.00") && t.EndsWith("km"));
            // The country code FR is expected to be shown as the country's name.
            Assert.Contains("France", shown);
            Assert.DoesNotContain(shown, t => t.StartsWith("!"));
        }

        [Fact]
        public void AGridLeftToLoadLaterLoadsWhenTheDashboardShowsAgainAfterARoutesDetail()
        {
            // As the show-route link does (ShowRouteResolver): the dashboard turns to its Routes tab, whose
            // grid the page leaves to load later, and the route's detail opens on top of it.
            var tab = new DashboardScreenAddress(DashboardScreenTab.RouteTab);
            // The first answer for the Routes tab is an empty page, used only to open the
            // dashboard.
            content[tab.Path] = new PageCompositeContentContainer(tab, new List<IContentContainer>());
            var dashboard = Open(tab);
            var grid = new ContentContainerAddress(new ContentAddress { Path = "DashboardScreen/LatestOfficialRoutes" });
            var title = new ContentContainerMetaData(new CompositeContainerMetaData { Title = "Official routes", PresentationStyle = PresentationStyle.Large });
            // The page's grid is built from its address and title alone, with no children. Its
            // route tile is served separately under the grid's own path.
            content[tab.Path] = new PageCompositeContentContainer(tab, new List<IContentContainer> { new GridContainer(grid, metaData: title) });
            content[grid.Path] = new GridContainer(grid, new List<IContentContainer> { Route(ContentDataContainerType.Tile, new RouteTileViewModelContractData { RouteId = 7 }) }, metaData: title);
            var route = new RouteDetailScreenAddress(7);
            content[route.Path] = new PageCompositeContentContainer(route, new List<IContentContainer>());
            // The page comes after the detail has hidden the dashboard, as from the backend.
            rig.Services[typeof(IContentProvider)] = Fake.Of<IContentProvider>(
                ("GetContentContainerAsync", args => Task.Delay(200).ContinueWith(_ => content[((IAddressable)args[0]).Path])));
            // The tab is shown and the detail pushed straight away, before the 200 ms answers can
            // arrive, so they land while the detail covers the dashboard.
            Screens.NavigateTo(tab);
            Screens.Push(route);
            // Frames keep running for 500 ms so the delayed answers complete while the dashboard
            // is hidden.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 500)
                UIRig.Frames();

            // Popping the detail uncovers the dashboard. The loop then waits up to 3 s for the
            // title, sleeping 10 ms between frames so the delayed tasks can finish.
            Screens.Pop(rig.Stack.TopScreen);
            var shown = dashboard.RootVisualElement;
            clock.Restart();
            while (!Texts(shown).Contains("OFFICIAL ROUTES") && clock.ElapsedMilliseconds < 3000)
            {
                System.Threading.Thread.Sleep(10);
                UIRig.Frames();
            }
            // The loop can also end by timing out, so this assertion is what reports a grid that
            // never loaded.
            Assert.Contains("OFFICIAL ROUTES", Texts(shown));
        }

        [Fact]
        public void TryAgainAfterAFailedRefreshShowsTheSameSectionsAgain()
        {
            var dashboard = new DashboardScreenAddress(DashboardScreenTab.HomeTab);
            var lane = new SwimLaneContainer(dashboard, new List<IContentContainer> { Route(ContentDataContainerType.Tile, new RouteTileViewModelContractData { RouteId = 7, Name = "Col de Test" }) },
                metaData: new ContentContainerMetaData(new CompositeContainerMetaData { Title = "Popular routes", PresentationStyle = PresentationStyle.Large }));
            content[dashboard.Path] = new PageCompositeContentContainer(dashboard, new List<IContentContainer> { lane });
            var route = new RouteDetailScreenAddress(7);
            content[route.Path] = new PageCompositeContentContainer(route, new List<IContentContainer>
                { Route(ContentDataContainerType.Header, new RouteHeaderViewModelContractData { RouteId = 7, Name = "Col de Test" }) });

            // The same fail-then-retry steps run on the dashboard and then on the route's detail.
            foreach (var address in new IScreenAddress[] { dashboard, route })
            {
                var screen = Open(address);
                // The page is kept so it can be put back before "try again" is pressed.
                var page = content[address.Path];
                // A refresh in the background fails, then "try again" gets the same sections.
                content[address.Path] = null;
                ((IAddressableScreen)screen).RequestContainerUpdate();
                // The error view is looked up once and then watched; a failed refresh must turn
                // its display on.
                var error = screen.RootVisualElement.Q(className: "dynamic-error-view");
                // FramesUntil gives up silently after 3 s, so the assertion that follows is what
                // reports a timeout.
                FramesUntil(() => error.resolvedStyle.display != DisplayStyle.None);
                Assert.NotEqual(DisplayStyle.None, error.resolvedStyle.display);
                // The page is restored before the retry button is pressed, so the retry finds the
                // same sections as before.
                content[address.Path] = page;
                using (var submit = NavigationSubmitEvent.GetPooled())
                    error.Q<Button>().SendEvent(submit);
                var shown = screen.RootVisualElement.Q(className: "dynamic-content");
                FramesUntil(() => shown.resolvedStyle.display != DisplayStyle.None);

                Assert.NotEqual(DisplayStyle.None, shown.resolvedStyle.display);
                // Once the content shows again, the loading indicator must be hidden.
                Assert.Equal(DisplayStyle.None, screen.RootVisualElement.Q(className: "dynamic-loading").resolvedStyle.display);
            }
        }

        [Fact]
        public void APowerWorkoutOnAnotherPickedRouteIsCheckedForThatRoutesVideo()
        {
            // The loaded route's video plays here; the route picked instead has videos of a newer generation only.
            AppConfig.LoadForTests(string.Empty);
            // A real video manager over a fake metrics manager and a fake downloader. The route
            // manager fake returns, for any id, a video route whose only video generation is 3.
            rig.Services[typeof(RouteVideoManager)] = new RouteVideoManager(new LargeFilesStorageManager(Fake.Of<IMetricManager>()), Fake.Of<IDownloaderFactory>());
            rig.Services[typeof(IRouteManager)] = Fake.Of<IRouteManager>(("GetRouteDetailAsync", args => Task.FromResult(new RouteDetail(
                new RouteDetailContractData { Id = (int)args[0], IsVideoRoute = true, VideoGenerations = new[] { new VideoGenerationContractData { Generation = 3 } } },
                new RouteGeometryVideoPointsData()))));
            // The dispatcher has one processor that accepts every command and records it. It is
            // set on the controller by reflection, so any command the Start button sends would
            // appear in started.
            var started = new List<IAppCommand>();
            var commands = new AppCommandDispatcher();
            commands.Register(Fake.Of<IAppCommandProcessor>(("IsSupported", _ => true), ("Process", args => { started.Add((IAppCommand)args[0]); return null; })));
            typeof(UIController).GetProperty(nameof(UIController.AppCommandDispatcher)).SetValue(rig.Controller, commands);
            // The page's buttons name route 7 with video generation 2 available.
            var page = new PowerControlWorkoutDetailScreenAddress();
            content[page.Path] = new PageCompositeContentContainer(page, new List<IContentContainer>
            {
                new ControlWorkoutContainerBuilder().Build(new ContentDataContainerContractData
                {
                    Address = new ContentAddress { Path = page.Path + "/buttons" },
                    EntityType = ContentEntityType.ControlWorkoutPowerContent,
                    DataContainerType = ContentDataContainerType.ButtonsViewModel,
                    Data = new PowerControlWorkoutButtonsViewModelContractData { RouteId = 7, RouteName = "Col de Test", Ftp = 250, AvailableVideoGenerations = new HashSet<int> { 2 } },
                }),
            });
            var detail = Open(page);

            // This message moves the picked route to 8, which the route manager says has
            // generation 3 videos only.
            rig.Messenger.PublishOnCurrentThread(new ControlWorkoutRouteChangedMessage(8, "Newer video"));
            UIRig.Frames(5);
            using (var submit = NavigationSubmitEvent.GetPooled())
                detail.RootVisualElement.Q<Button>("Start").SendEvent(submit);
            UIRig.Frames(5);

            // With route 8 picked, pressing Start must reach no command processor.
            Assert.Empty(started);
        }

        /// <summary>
        /// Polls the condition for up to 3 s, sleeping 10 ms between frames. It returns without
        /// failing when time runs out, so callers assert afterwards.
        /// </summary>
        private static void FramesUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 3000)
            {
                System.Threading.Thread.Sleep(10);
                UIRig.Frames();
            }
        }

        [Fact]
        public void TheGlobalChallengeDetailShowsItsHeaderAndProgress()
        {
            // The address that the dashboard's global challenge tile pushes, answered with the
            // containers that the BFF sends for it.
            var page = AddressRegistry.DetailAddress.GlobalChallenge.Page;
            // Two stages with 5_000 m and 10_000 m targets and empty reward lists. The progress
            // and special reward containers share them.
            var stages = new[] { 5_000, 10_000 }.Select(meters => new GlobalChallengeStageContractData
            {
                Id = "stage-" + meters, TargetMeters = meters,
                VirtualRewards = new GlobalChallengeVirtualRewardsContractData { Parts = new List<GlobalChallengeRewardAvatarPartContractData>() },
                RealRewards = new List<GlobalChallengeRealRewardsContractData>(),
            }).ToList();
            var rider = new GlobalChallengeLeaderboardEntryContractData { FirebaseUid = "fb-2", Position = 1, UserName = "bob", CountryCode = "DE", Gender = UserGender.Male, Distance = 42_000 };
            // Five containers: the header, buttons, progress, special reward and leaderboard.
            content[page.Path] = new PageCompositeContentContainer(page, new List<IContentContainer>
            {
                GlobalChallenge(ContentEntityType.GlobalChallenge, ContentDataContainerType.Header, new GlobalChallengeHeaderViewModelContractData
                    { Description = "Ride round the world together.", StartDate = DateTime.UtcNow.AddDays(-3), EndDate = DateTime.UtcNow.AddDays(10), RegisteredUsersCount = 1234, IsJoined = true }),
                GlobalChallenge(ContentEntityType.GlobalChallenge, ContentDataContainerType.Buttons, new GlobalChallengeButtonsViewModelContractData
                    { IsJoined = true, MetersPerTierToQualify = 20_000, CurrentStageUserContributedMeters = 3_000 }),
                GlobalChallenge(ContentEntityType.GlobalChallengeProgress, ContentDataContainerType.Tile, new GlobalChallengeProgressViewModelContractData { CurrentMeters = 7_500, Stages = stages }),
                GlobalChallenge(ContentEntityType.GlobalChallengeSpecialReward, ContentDataContainerType.Tile, new GlobalChallengeSpecialRewardViewModelContractData
                    { Joined = true, PromoReward = new GlobalChallengeRealRewardsContractData { Title = "A new bike" }, Stages = stages, UserCompletedStageIndices = new List<int> { 0 } }),
                GlobalChallenge(ContentEntityType.GlobalChallengeLeaderboard, ContentDataContainerType.Tile, new GlobalChallengeLeaderboardViewModelContractData
                    { Entries = new List<GlobalChallengeLeaderboardEntryContractData> { rider } }),
            });

            var detail = Open(page);
            Assert.IsType<DetailContentScreen>(detail);
            // Containers whose element name starts with MissingContainer are left out, so each of
            // the five must have a real view. Elements with no name are still counted.
            Assert.Equal(5, detail.RootVisualElement.Query(className: "detail-container-instance").Where(e => e.name?.StartsWith("MissingContainer") != true).ToList().Count);
            var shown = Texts(detail.RootVisualElement.Q(className: "dynamic-content"));
            Assert.Contains("Ride round the world together.", shown);
            // RegisteredUsersCount 1234 is expected as plain 1234.
            Assert.Contains("1234", shown);
            Assert.Contains(shown, t => t.StartsWith("Ends in"));
            Assert.Contains("Community progress", shown);
            // Community progress of 7_500 m is expected as 7.50 km, and the last stage's 10_000 m
            // target as 10.00 km.
            Assert.Contains(shown, t => t.StartsWith("7.50") && t.EndsWith("km"));
            Assert.Contains(shown, t => t.StartsWith("10.00") && t.EndsWith("km"));
            Assert.DoesNotContain(shown, t => t.StartsWith("!"));
        }
    }
}
