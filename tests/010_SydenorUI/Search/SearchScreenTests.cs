/*
 * Exercises the search, route search, sorting and collection screens against a StandInServer whose
 * host state holds the seeded routes, tags, accounts and collections. SignedInWithTiles signs the
 * account in through the server's token store, builds a real RouteManager over the BFF routes
 * client, registers status bar services and fills the tile assets, and each test calls it before
 * pushing a screen by its address. Results are read as the TitleLabel texts under Results, polled
 * with WaitFor while frames run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Career;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent;
using Sydenor.Backend.Network.SignalR.SignalRProvider;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Search;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Social;
using Sydenor.Backend.Storage;
using Sydenor.Backend.User;
using Sydenor.Start;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Workout;
using Sydenor.Http.Downloader;
using Sydenor.Tests.Server;
using Sydenor.UI;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Detail.Collection;
using Sydenor.UI.UIToolkit.Search;
using Sydenor.UI.UIToolkit.Search.RouteSearch;
using Sydenor.UI.UIToolkit.Search.Sort;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Search
{
    /// <summary>
    /// The search screen from its shipped view, opened by the address the app's route search
    /// entries push, with the app's own route manager asking the backend stand-in (its seeded
    /// routes and tags) and the shipped tile views.
    /// </summary>
    [Collection("EngineLoop")]
    public class SearchScreenTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();
        /// <summary>
        /// Each screen a test can reach, from SearchScreen to the SortingScreen a sort button opens
        /// and the CollectionScreen, with its shipped UXML.
        /// </summary>
        private readonly UIRig rig = new UIRig((typeof(SearchScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(SearchScreen) + ".uxml"))),
            (typeof(RouteSearchScreen), File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(RouteSearchScreen) + ".uxml"))),
            (typeof(SortingScreen), File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(SortingScreen) + ".uxml"))),
            (typeof(CollectionScreen), File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(CollectionScreen) + ".uxml"))));
        /// <summary>
        /// Holds the UitkTileAssets component the result tiles are built from; destroyed first on
        /// disposal.
        /// </summary>
        private readonly GameObject tiles = new GameObject("Tiles");

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(tiles);
            rig.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// Unlike SettingsTests.Click, runs no frames after sending, so callers wait with WaitFor
        /// or read state the event already changed.
        /// </summary>
        private static void Click(VisualElement element)
        {
            using (var submit = NavigationSubmitEvent.GetPooled())
                element.SendEvent(submit);
        }

        private static List<string> Shown(VisualElement root) =>
            root.Q("Results").Query<Label>("TitleLabel").ToList().Select(label => label.text).ToList();

        /// <summary>
        /// Gives up silently after 200 tries of a frame and a 5 ms sleep; the caller's assertion
        /// then reports what was shown.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                UIRig.Frames();
                System.Threading.Thread.Sleep(5);
            }
        }

        private void SignedInWithTiles()
        {
            var anna = server.Host.State.AccountByEmail("anna@example.com");
            // The custom token issued for the account is exchanged on the server's loop, and the
            // result is set as the user token in server.Tokens.
            server.Tokens.SetUserToken(StandInServer.OnLoop(() => server.Tokens.ExchangeCustomToken(server.Host.State.IssueCustomToken(anna))));
            var caches = new BasicSydenorCacheBuilderFactory(server.Cancellation, new RealDateTimeProvider(), new DummyMetricManager());
            // The route manager gets the signed-in account's uid.
            rig.Services[typeof(IRouteManager)] = new RouteManager(anna.Uid, BffClientFactory.CreateRoutesClient(server.Bff, server.BffOptions),
                Fake.Of<IRouteVideoManager>(), server.Requests, new RealDateTimeProvider(), caches);
            var career = new CareerManager("fb-1", null, null);
            rig.Services[typeof(CareerManager)] = career;
            rig.Services[typeof(SocialManager)] = new SocialManager(Fake.Of<IBffSocialClient>(), Fake.Of<IUserProfileManager>(), career, rig.Messenger, null);
            // As in the menu tests, the status bar context is set by reflection on the rig's
            // controller.
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, new StatusBarContext());
            // Fills the tile assets from the Tiles views, which the result lists need to draw
            // routes as tiles.
            Views.Fill(tiles.AddComponent<UitkTileAssets>(), "Tiles");
        }

        [Fact]
        public void ARouteSearchTypedWithAFilterChipShowsTheMatchingRoutes()
        {
            SignedInWithTiles();
            var screen = (SearchScreen)Screens.Push(new SearchScreenAddress(SearchScreenType.Route));
            var root = screen.RootVisualElement;
            // An empty route search shows four routes, with their titles upper-cased.
            WaitFor(() => Shown(root).Count == 4);
            Assert.Equal(new[] { "LAKESIDE LOOP", "SPRINT ALLEY", "HIGHLAND CLIMB", "TUTORIAL LOOP" }, Shown(root));

            // Setting the field's value starts a new search; loop matches two titles.
            root.Q("SearchFieldContainer").Q<TextField>().value = "loop";
            WaitFor(() => Shown(root).Count == 2);
            // The Asphalt chip in DynamicFilters narrows the two loop results to one.
            Click(root.Q("DynamicFilters").Query<Button>().ToList().Single(chip => chip.Q<Label>()?.text == "Asphalt"));
            WaitFor(() => Shown(root).Count == 1);

            Assert.Equal(new[] { "LAKESIDE LOOP" }, Shown(root));
            // The count label uses the singular for one result.
            Assert.Equal("1 result", root.Q<Label>("ResultsCount").text);
        }

        [Fact]
        public void TheRouteSearchScreenShowsTheRoutesAsTiles()
        {
            SignedInWithTiles();
            var root = ((RouteSearchScreen)Screens.Push(new SearchRoutesScreenAddress())).RootVisualElement;
            WaitFor(() => Shown(root).Count == 4);

            Assert.Equal(new[] { "LAKESIDE LOOP", "SPRINT ALLEY", "HIGHLAND CLIMB", "TUTORIAL LOOP" }, Shown(root));
        }

        [Fact]
        public void TheSortListAndTheSortButtonShowTheKeysTexts()
        {
            SignedInWithTiles();
            var root = ((RouteSearchScreen)Screens.Push(new SearchRoutesScreenAddress())).RootVisualElement;
            Click(root.Q<Button>("SortButton"));
            var sorting = Assert.IsType<SortingScreen>(rig.Stack.TopScreen).RootVisualElement;
            var options = sorting.Q("SortingOptionsScrollView").Query<Label>("Label").ToList();

            Assert.Equal(new[] { "Rating", "Distance", "Estimated time", "Elevation", "Riders online", "Name", "Date published" }, options.Select(label => label.text));
            // Clicking the first option's ButtonBackground picks Rating; after Apply the button
            // shows the chosen key's text after Sort:.
            Click(options[0].parent.Q<Button>("ButtonBackground"));
            Click(sorting.Q<Button>("ApplyButton"));
            Assert.Equal("Sort: Rating", root.Q<Button>("SortButton").text);
        }

        // The collection's page comes again sorted, and the screen shows it (translating its view anew).
        [Fact]
        public void ACollectionsSortButtonKeepsTheKeysTextWhenItsPageComesSorted()
        {
            SignedInWithTiles();
            rig.Services[typeof(IContentProvider)] = new BffContentProvider(BffClientFactory.CreateContentClient(server.Bff, server.BffOptions),
                new RealDateTimeProvider(), new BasicSydenorCacheBuilderFactory(server.Cancellation, new RealDateTimeProvider(), new DummyMetricManager()), null, null);
            // The first-rides collection holds two routes, and the content provider registered
            // above loads its page.
            var root = ((CollectionScreen)Screens.Push(new CollectionDetailScreenAddress("first-rides", "Route"))).RootVisualElement;
            WaitFor(() => Shown(root).Count == 2);
            Click(root.Q<Button>("SortButton"));
            var sorting = Assert.IsType<SortingScreen>(rig.Stack.TopScreen).RootVisualElement;
            // The option is chosen by its label's parent, not a button inside it, unlike the sort
            // list test.
            Click(sorting.Q("SortingOptionsScrollView").Query<Label>("Label").ToList().Single(label => label.text == "Date published").parent);
            Click(sorting.Q<Button>("ApplyButton"));
            // Waits for SPRINT ALLEY to lead, the first route by date published.
            WaitFor(() => Shown(root).FirstOrDefault() == "SPRINT ALLEY");

            Assert.Equal("Sort: Date published", root.Q<Button>("SortButton").text);
        }

        // The rider's Edit takes a route out of an own collection; the server's push reloads the open list.
        [Fact]
        public void ARouteRemovedByTheCollectionsEditLeavesTheOpenListWhenTheServerPushesTheChange()
        {
            SignedInWithTiles();
            rig.Services[typeof(IContentProvider)] = new BffContentProvider(BffClientFactory.CreateContentClient(server.Bff, server.BffOptions),
                new RealDateTimeProvider(), server.NewCaches(), null, null);
            var routes = (IRouteManager)rig.Services[typeof(IRouteManager)];
            var dispatcher = new AppCommandDispatcher();
            // Registers UpdateCollectionProcessor on a dispatcher set on the controller, so
            // collection updates issued from the screen go through the same route manager.
            dispatcher.RegisterAsUserProcessor(new UpdateCollectionProcessor(routes,
                new RouteVideoManager(new LargeFilesStorageManager(Fake.Of<IMetricManager>()), Fake.Of<IDownloaderFactory>()), Fake.Of<IWorkoutManager>()));
            typeof(UIController).GetProperty(nameof(UIController.AppCommandDispatcher)).SetValue(rig.Controller, dispatcher);
            // The hub connects over SignalR with the server's tokens and is given the rig's
            // messenger, the path by which the open list learns of the change.
            var hub = new ServerEventHub(new SignalRBestHttp(AppConfig.Services.NrtcMainHubUrl, new SignalRAuthenticationProvider(server.Tokens)), rig.Messenger);
            Assert.True(StandInServer.OnLoop(() => hub.ConnectAsync()));
            // The account's own collection slug is its uid followed by -favourite.
            var slug = server.Host.State.AccountByEmail("anna@example.com").Uid + "-favourite";
            // Seeds the collection with routes 1 and 2 before opening it; OnLoop runs the update
            // on the server's loop and returns the lambda's 0.
            StandInServer.OnLoop(async () => { await routes.UpdateCollectionAsync(slug, new[] { 1, 2 }); return 0; });
            var root = ((CollectionScreen)Screens.Push(new CollectionDetailScreenAddress(slug, "Route"))).RootVisualElement;
            WaitFor(() => Shown(root).Count == 2);

            Click(root.Q<Button>("StartEdit"));
            // Deleting in edit mode and finishing it saves the collection; the list only drops the
            // route once the server's push reloads it.
            Click(root.Q<Button>("DeleteButton"));
            Click(root.Q<Button>("FinishEdit"));
            WaitFor(() => Shown(root).Count == 1);

            Assert.Equal(new[] { "SPRINT ALLEY" }, Shown(root));
            // Disconnecting on the server's loop ends the hub's connection before the server is
            // disposed.
            StandInServer.OnLoop(async () => { await hub.DisconnectAsync(); return 0; });
        }
    }
}
