using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Career;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Search;
using Sydenor.Backend.Social;
using Sydenor.Backend.User;
using Sydenor.Start;
using Sydenor.Tests.Http;
using Sydenor.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Search;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Search
{
    /// <summary>
    /// The search screen from its shipped view, opened by the address the app's route search
    /// entries push, with the app's own route manager asking the BFF and the shipped tile views.
    /// </summary>
    [Collection("EngineLoop")]
    public class SearchScreenTests : IDisposable
    {
        // The routes that the BFF holds (to be the backend stand-in's seeded routes once it lands).
        private static readonly (int id, string name, string tag)[] Routes =
        {
            (7, "Stelvio", "asphalt"), (8, "Stelvio gravel loop", "gravel"), (9, "Strade Bianche", "gravel"),
        };

        private const string Tags = "[{\"slug\":\"surface\",\"name\":\"Surface\",\"tags\":[{\"slug\":\"asphalt\",\"name\":\"Asphalt\"},{\"slug\":\"gravel\",\"name\":\"Gravel\"}]}]";

        private readonly Backend.Backend backend = new Backend.Backend();
        private readonly UIRig rig = new UIRig((typeof(SearchScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(SearchScreen) + ".uxml"))));
        private readonly GameObject tiles = new GameObject("Tiles");
        private readonly List<NameValueCollection> searches = new List<NameValueCollection>();

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(tiles);
            rig.Dispose();
            backend.Dispose();
        }

        // The BFF's search: the routes whose name holds the text and that carry every asked tag.
        private string Search(NameValueCollection query)
        {
            lock (searches)
                searches.Add(query);
            string text = query["searchQuery"] ?? string.Empty;
            string[] tags = (query["routeTags"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
            var found = Routes.Where(r => r.name.Contains(text, StringComparison.OrdinalIgnoreCase) && tags.All(t => t == r.tag)).ToList();
            return "{\"totalCount\":" + found.Count + ",\"items\":[" + string.Join(",", found.Select(r =>
                "{\"entityType\":1,\"dataContainerType\":1,\"address\":{\"path\":\"route/" + r.id + "\"},\"data\":{\"routeId\":" + r.id +
                ",\"name\":\"" + r.name + "\",\"distanceMeters\":24300,\"ascendedMeters\":1808,\"flags\":[\"ar\"]}}")) + "]}";
        }

        private static void Click(VisualElement element)
        {
            using (var submit = NavigationSubmitEvent.GetPooled())
                element.SendEvent(submit);
        }

        private static List<string> Shown(VisualElement root) =>
            root.Q("Results").Query<Label>("TitleLabel").ToList().Select(label => label.text).ToList();

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                UIRig.Frames();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void ARouteSearchTypedWithAFilterChipShowsTheMatchingRoutes()
        {
            backend.SignIn("fb-1");
            backend.Server.Handler = context => TestServer.Answer(context, 200,
                context.Request.Url.AbsolutePath.EndsWith("routes/tags") ? Tags : Search(context.Request.QueryString));
            var caches = new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), backend.Clock, new DummyMetricManager());
            rig.Services[typeof(IRouteManager)] = new RouteManager("fb-1", BffClientFactory.CreateRoutesClient(backend.Executor, backend.Options),
                Fake.Of<IRouteVideoManager>(), backend.Requests, backend.Clock, caches);
            var career = new CareerManager("fb-1", null, null);
            rig.Services[typeof(CareerManager)] = career;
            rig.Services[typeof(SocialManager)] = new SocialManager(Fake.Of<IBffSocialClient>(), Fake.Of<IUserProfileManager>(), career, rig.Messenger, null);
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, new StatusBarContext());
            Views.Fill(tiles.AddComponent<UitkTileAssets>(), "Tiles");

            var screen = (SearchScreen)Screens.Push(new SearchScreenAddress(SearchScreenType.Route));
            var root = screen.RootVisualElement;
            WaitFor(() => Shown(root).Count == 3);
            Assert.Equal(new[] { "STELVIO", "STELVIO GRAVEL LOOP", "STRADE BIANCHE" }, Shown(root));

            root.Q("SearchFieldContainer").Q<TextField>().value = "stel";
            WaitFor(() => Shown(root).Count == 2);
            Click(root.Q("DynamicFilters").Query<Button>().ToList().Single(chip => chip.Q<Label>()?.text == "Gravel"));
            WaitFor(() => Shown(root).Count == 1);

            Assert.Equal(new[] { "STELVIO GRAVEL LOOP" }, Shown(root));
            Assert.Equal(("stel", "gravel"), (searches.Last()["searchQuery"], searches.Last()["routeTags"]));
            Assert.Equal("1 result", root.Q<Label>("ResultsCount").text);
        }
    }
}
