using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Start;
using Sydenor.Tests.Backend;
using Sydenor.Tests.Http;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Tiles
{
    /// <summary>
    /// A route as the BFF sends it in a collection, read by the app's content provider and shown by
    /// the app's tile code with the tile views that ship with the UI part.
    /// </summary>
    [Collection("EngineLoop")]
    public class RouteTileTests
    {
        // A route in the BFF reply shape; to be the backend stand-in's seeded route (stubs/Server/Data/) once that lands.
        private const string Collection =
            "{\"compositeContainerType\":3,\"address\":{\"path\":\"CollectionDetailScreen\",\"parameters\":{\"collection-slug\":\"alps\"}}," +
            "\"metaData\":{\"title\":\"Alps\",\"collectionMetaData\":{\"slug\":\"alps\",\"totalCount\":1}}," +
            "\"containers\":[{\"entityType\":1,\"dataContainerType\":1,\"address\":{\"path\":\"route/7\"},\"data\":{" +
            "\"routeId\":7,\"name\":\"Stelvio\",\"distanceMeters\":24300,\"ascendedMeters\":1808.4,\"estimatedTime\":\"01:52:30\"," +
            "\"coinsForCompletion\":120,\"rating\":4.5,\"flags\":[\"ar\"],\"simplifiedGeometryPoints\":[" +
            "{\"latitude\":46.5,\"longitude\":10.4,\"distance\":0,\"altitude\":950},{\"latitude\":46.53,\"longitude\":10.45,\"distance\":24300,\"altitude\":2758}]}}]}";

        [Fact]
        public async Task ARouteFromTheBffShowsItsNameAndAttributesOnItsTile()
        {
            IContentContainer container;
            using (var backend = new Backend.Backend())
            {
                backend.SignIn("fb-7");
                backend.Server.Handler = context => TestServer.Answer(context, 200, Collection);
                var caches = new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), backend.Clock, new DummyMetricManager());
                var provider = new BffContentProvider(BffClientFactory.CreateContentClient(backend.Executor, backend.Options), backend.Clock, caches, null, null);
                container = await provider.GetContentContainerAsync(new CollectionDetailScreenAddress("alps", "route"));
            }

            using var rig = new UIRig();
            var assets = new GameObject("Tiles");
            Views.Fill(assets.AddComponent<UitkTileAssets>(), "Tiles");
            try
            {
                var route = ((RouteTileContainer)Assert.Single(((ICompositeContentContainer)container).Containers)).ViewModel;

                var tile = Assert.IsType<RouteTile>(UitkTileAssets.CreateFromViewModel(route, TileSizeType.Large));

                Assert.Equal("STELVIO", tile.Root.Q<Label>("TitleLabel").text);
                Assert.Equal(new[] { "24.30\u00A0km", "1808\u00A0m", "01:52:30", "+120" },
                    tile.Root.Q("AttributeList").Query<Label>("Value").ToList().Select(label => label.text));
            }
            finally
            {
                Object.DestroyImmediate(assets);
            }
        }
    }
}
