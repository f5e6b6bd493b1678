using System.Linq;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Start;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Tests.Server;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.QuestLog.Model;
using Sydenor.Backend.TrainingPlan.Model;
using System.Collections.Generic;
using PeldaRia.UI;
using PeldaRia.UI.Analytics.Basic;
using PeldaRia.Utils.Units;
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.GlobalChallenge;
using Sydenor.UI.GlobalChallenge.Tiles;
using Sydenor.UI.Sys.RemoteAnalytics;

namespace Sydenor.Tests.SydenorUI.Tiles
{
    /// <summary>
    /// A route of a collection as the backend stand-in serves it from its seeded catalog, read by the
    /// app's content provider and shown by the app's tile code with the tile views that ship with
    /// the UI part.
    /// </summary>
    [Collection("EngineLoop")]
    public class RouteTileTests
    {
        [Fact]
        public void ARouteFromTheBffShowsItsNameAndAttributesOnItsTile()
        {
            // Declared outside the server block so the fetched content outlives the disposed
            // server and is checked afterwards.
            IContentContainer container;
            using (var server = new StandInServer())
            {
                var tokens = server.Tokens;
                // Signs in by issuing a custom token for a seeded account, exchanging it on the
                // server loop, and setting the result as the user token.
                tokens.SetUserToken(StandInServer.OnLoop(() => tokens.ExchangeCustomToken(server.Host.State.IssueCustomToken(server.Host.State.AccountByEmail("ben@example.com")))));
                var clock = new RealDateTimeProvider();
                var caches = new BasicSydenorCacheBuilderFactory(server.Cancellation, clock, new DummyMetricManager());
                var provider = new BffContentProvider(BffClientFactory.CreateContentClient(server.Bff, server.BffOptions), clock, caches, null, null);
                // Fetches the "route" part of the "big-climbs" collection screen; OnLoop runs the
                // async call on the server's loop and returns its result.
                container = StandInServer.OnLoop(() => provider.GetContentContainerAsync(new CollectionDetailScreenAddress("big-climbs", "route")));
            }

            using var rig = new UIRig();
            var assets = new GameObject("Tiles");
            // Loads the "Tiles" views into the asset component that the static CreateFromViewModel
            // draws on.
            Views.Fill(assets.AddComponent<UitkTileAssets>(), "Tiles");
            try
            {
                // The collection container must hold exactly one child, and that child must be a
                // RouteTileContainer.
                var route = ((RouteTileContainer)Assert.Single(((ICompositeContentContainer)container).Containers)).ViewModel;

                // For a route view model at Large size the factory must return a RouteTile.
                var tile = Assert.IsType<RouteTile>(UitkTileAssets.CreateFromViewModel(route, TileSizeType.Large));

                // The tile shows the route name in upper case.
                Assert.Equal("HIGHLAND CLIMB", tile.Root.Q<Label>("TitleLabel").text);
                // Attribute values are read in view order; each number is joined to its unit by a
                // non-breaking space.
                Assert.Equal(new[] { "6.81\u00A0km", "427\u00A0m", "00:33:00", "+60" },
                    tile.Root.Q("AttributeList").Query<Label>("Value").ToList().Select(label => label.text));
            }
            finally
            {
                // Runs even when an assert fails, so the next test in the collection starts
                // without leftover assets.
                Object.DestroyImmediate(assets);
            }
        }

        // A tile's static texts (its view's binding-path labels), as the tile factory builds it for a lazy list.
        [Fact]
        public void TheExploreTileShowsItsTitle()
        {
            using var rig = new UIRig();
            var assets = new GameObject("Tiles");
            Views.Fill(assets.AddComponent<UitkTileAssets>(), "Tiles");
            try
            {
                // A quest log with no contracts, built at Huge size, still gets the static labels
                // of its view.
                var tile = UitkTileAssets.CreateFromViewModel(new QuestLogViewModel(new List<QuestContractData>()), TileSizeType.Huge);

                Assert.Contains("Explore Sydenor", tile.Root.Query<Label>().ToList().Select(label => label.text));
            }
            finally
            {
                Object.DestroyImmediate(assets);
            }
        }

        // A recycled challenge tile that showed a finished challenge, set again with one the rider has not joined.
        [Fact]
        public void ARecycledChallengeTileJoinsTheNextChallenge()
        {
            using var rig = new UIRig();
            // Each request for a collector gets a fresh InteractionAnalyticsEventDataCollector, so
            // the tile has one to use when its button is clicked.
            rig.Services[typeof(IUiAnalyticsManager)] = Fake.Of<IUiAnalyticsManager>(("CreateInteractionDataCollector", _ => new InteractionAnalyticsEventDataCollector()));
            int registrations = 0;
            // Counts each call to RegisterForChallengeAsync and returns an already completed task.
            rig.Services[typeof(IGlobalChallengeRegistrationManager)] = Fake.Of<IGlobalChallengeRegistrationManager>(
                ("RegisterForChallengeAsync", _ => { registrations++; return System.Threading.Tasks.Task.CompletedTask; }));
            // Both containers share the same challenge id and a single 1000 m stage with empty
            // rewards; only the finished flag differs.
            GlobalChallengeTileContainer Challenge(bool finished) => new GlobalChallengeTileContainer(null, new GlobalChallengeViewModel(
                new GlobalChallengeTileViewModelContractData { ChallengeId = "gc-1", Finished = finished, Stages = new[] { new GlobalChallengeStageContractData {
                    TargetMeters = 1000, VirtualRewards = new GlobalChallengeVirtualRewardsContractData { Parts = new List<GlobalChallengeRewardAvatarPartContractData>() },
                    RealRewards = new List<GlobalChallengeRealRewardsContractData>() } } }));

            var tile = UIRect.Create<GlobalChallengeTileView>();
            // Setting a finished challenge and then an unfinished one on the same view mimics a
            // list reusing the view.
            tile.Set(Challenge(finished: true), UnitSystem.Metric);
            tile.Set(Challenge(finished: false), UnitSystem.Metric);
            // Lets the view apply the second Set before its buttons are looked up.
            UIRig.Frames();
            // Single also asserts that exactly one child button is named joinButton.
            var join = tile.GetComponentsInChildren<SimpleButton>().Single(button => button.name == "joinButton");
            join.ButtonComponent.onClick.Invoke();

            // One click must register exactly once.
            Assert.Equal(1, registrations);
            Object.Destroy(tile.gameObject);
        }

        // A plan of the plans list whose background image address is missing gets its tile, as the list builds it.
        [Fact]
        public void ATrainingPlanWithoutABackgroundImageGetsItsTile()
        {
            using var rig = new UIRig();
            var assets = new GameObject("Tiles");
            Views.Fill(assets.AddComponent<UitkTileAssets>(), "Tiles");
            try
            {
                // The contract data sets no background image, only an id and a name.
                var plan = new TrainingPlanTileViewModel(new TrainingPlanViewModel(new TrainingPlanContractData { Id = 2, Name = "Easy Week" }));

                var tile = Assert.IsType<TrainingPlanTile>(UitkTileAssets.CreateFromViewModel(plan, TileSizeType.Large));

                // The plan name appears in upper case.
                Assert.Equal("EASY WEEK", tile.Root.Q<Label>("TitleLabel").text);
            }
            finally
            {
                Object.DestroyImmediate(assets);
            }
        }
    }
}
