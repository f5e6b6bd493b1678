/*
 * Runs BffContentProvider against a local test server that records the path, query and
 * Authorization header of each request and answers with a fixed status and body. The tests check
 * the query built from a collection address and its sort. They check that a loaded collection
 * comes from the cache until the backend clock moves past its lifetime, and that load-more pages
 * go by offset or by token. They also check that a 422 with code ContentAddressNotSupported is
 * told apart from other failures. Two tests use no server: sort settings read back from an
 * address, and address parameter equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Sort;
using Sydenor.Tests.Http;
using Xunit;

namespace Sydenor.Tests.Backend.Content
{
    /// <summary>
    /// BffContentProvider loading a sorted route collection, and more of it page by page, from the BFF
    /// on 127.0.0.1, through its cache.
    /// </summary>
    [Collection("EngineLoop")]
    public class ContentProviderTests : IDisposable
    {
        private readonly Backend backend = new Backend();
        /// <summary>
        /// Filled on the server's handler thread and read by the test, so additions are made under
        /// a lock on the list.
        /// </summary>
        private readonly List<NameValueRequest> requests = new List<NameValueRequest>();
        private readonly BffContentProvider provider;

        private sealed class NameValueRequest
        {
            public string Path;
            public System.Collections.Specialized.NameValueCollection Query;
            public string Authorization;
        }

        /// <summary>
        /// Lists the keys order, distance and rating, with order as the default key and ascending
        /// as the default order.
        /// </summary>
        private static readonly SortSettingsOptions RouteSorting =
            new SortSettingsOptions(new List<string> { "order", "distance", "rating" }, "order", SortOrder.Ascending);

        /// <summary>
        /// A composite collection with sort options and two route tiles. The first test reads back
        /// the totalCount of 40, order as the default key and the text of the distance option.
        /// </summary>
        private const string Collection =
            "{\"compositeContainerType\":3,\"canLoadMore\":true,\"address\":{\"path\":\"CollectionDetailScreen\",\"parameters\":{\"collection-slug\":\"alps\"}}," +
            "\"metaData\":{\"title\":\"Alps\",\"collectionMetaData\":{\"slug\":\"alps\",\"totalCount\":40}," +
            "\"sortOptions\":{\"defaultOrder\":\"asc\",\"options\":[{\"sortKey\":\"order\",\"isDefault\":true},{\"sortKey\":\"distance\",\"text\":\"Distance\"}]}}," +
            "\"containers\":[" +
            "{\"entityType\":1,\"dataContainerType\":1,\"address\":{\"path\":\"route/7\"},\"data\":{\"routeId\":7,\"name\":\"Stelvio\",\"distanceMeters\":24300}}," +
            "{\"entityType\":1,\"dataContainerType\":1,\"address\":{\"path\":\"route/9\"},\"data\":{\"routeId\":9,\"name\":\"Galibier\",\"distanceMeters\":18100}}]}";

        public ContentProviderTests()
        {
            backend.SignIn("fb-7");
            // The caches run on the backend's clock, so advancing backend.Clock.Now is what
            // expires a cached container.
            var caches = new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), backend.Clock, new DummyMetricManager());
            var client = BffClientFactory.CreateContentClient(backend.Executor, backend.Options);
            provider = new BffContentProvider(client, backend.Clock, caches, null, null);
        }

        public void Dispose() => backend.Dispose();

        /// <summary>
        /// Replaces any earlier handler with one that records each request before answering with
        /// the given status and body.
        /// </summary>
        private void Answer(int status, string body)
        {
            backend.Server.Handler = context =>
            {
                lock (requests)
                    requests.Add(new NameValueRequest
                    {
                        Path = context.Request.Url.AbsolutePath,
                        Query = context.Request.QueryString,
                        Authorization = context.Request.Headers["Authorization"]
                    });
                return TestServer.Answer(context, status, body);
            };
        }

        [Fact]
        public async Task ASortedCollectionIsLoadedOnceThenFromTheCacheUntilItExpires()
        {
            Answer(200, Collection);
            // Asks for distance, descending; the request must carry both as sort-settings query
            // parameters.
            var address = new CollectionDetailScreenAddress("alps", "route", new SortSettings(RouteSorting, "distance", SortOrder.Descending));

            var container = await provider.GetContentContainerAsync(address);

            var request = Assert.Single(requests);
            Assert.Equal("CollectionDetailScreen", request.Query["Path"]);
            Assert.Equal("alps", request.Query["parameters[collection-slug]"]);
            Assert.Equal("distance", request.Query["parameters[sort-settings-sort-key]"]);
            Assert.Equal("desc", request.Query["parameters[sort-settings-sort-order]"]);
            // The signed-in user's JWT goes out as a bearer token.
            Assert.Equal("Bearer " + Backend.Jwt("fb-7"), request.Authorization);
            var composite = Assert.IsAssignableFrom<ICompositeContentContainer>(container);
            Assert.Equal(new[] { "Stelvio", "Galibier" },
                composite.Containers.Cast<RouteTileContainer>().Select(tile => ((Sydenor.Backend.Route.Model.RouteTileViewModel)tile.ViewModel).Name));
            var meta = Assert.IsType<CollectionMetaData>(composite.MetaData);
            Assert.Equal((40, "order", "Distance"), (meta.TotalCount, meta.SortOptions.DefaultSortKey, meta.SortOptions.GetSortKeyText("distance")));

            // A second load within the cache lifetime must not reach the server.
            await provider.GetContentContainerAsync(address);
            Assert.Single(requests);

            // After four minutes the entry has expired, so the third load makes a second request.
            backend.Clock.Now += TimeSpan.FromMinutes(4);
            await provider.GetContentContainerAsync(address);
            Assert.Equal(2, requests.Count);
        }

        [Theory]
        [InlineData(null, "20", null)]
        [InlineData("next-2", null, "next-2")]
        public async Task MoreTilesArePagedByOffsetOrByToken(string token, string offset, string expectedToken)
        {
            Answer(200, "[{\"entityType\":1,\"dataContainerType\":1,\"address\":{\"path\":\"route/11\"},\"data\":{\"routeId\":11,\"name\":\"Mortirolo\"}}]");
            var address = new CollectionDetailScreenAddress("alps", "route");
            // A range context must send offset 20 and no token. A token context must send its
            // token and no offset. Both send limit 10.
            ILoadMoreContext context = token == null ? new RangeLoadMoreContext(20, 10) : new TokenLoadMoreContext(token, 10);

            var more = await provider.LoadMoreAsync(address, context);

            var request = Assert.Single(requests);
            Assert.Equal("/content/load-more", request.Path);
            Assert.Equal(("10", offset, expectedToken), (request.Query["limit"], request.Query["offset"], request.Query["token"]));
            Assert.Equal("alps", request.Query["parameters[collection-slug]"]);
            Assert.Equal(11, ((Sydenor.Backend.Route.Model.RouteTileViewModel)Assert.IsType<RouteTileContainer>(Assert.Single(more)).ViewModel).RouteId);
        }

        [Theory]
        [InlineData(422, "{\"code\":\"ContentAddressNotSupported\",\"message\":\"no such page\"}", typeof(ContentAddressNotSupportedException))]
        [InlineData(500, "{\"code\":\"Internal\",\"message\":\"down\"}", typeof(FailedToLoadContentException))]
        [InlineData(404, "", typeof(FailedToLoadContentException))]
        public async Task AnAddressTheBackendDoesNotSupportIsToldApartFromAFailedLoad(int status, string body, Type expected)
        {
            Answer(status, body);

            // ThrowsAnyAsync accepts any exception, so the exact type can be compared on the next
            // line for each row.
            var error = await Assert.ThrowsAnyAsync<Exception>(
                () => provider.GetContentContainerAsync(new CollectionDetailScreenAddress("nowhere", "route")));

            Assert.IsType(expected, error);
        }

        /// <summary>
        /// The rows cover three cases. A listed key and order pass through unchanged. The custom
        /// key order with descending comes back ascending. No sort in the address falls back to
        /// order, ascending.
        /// </summary>
        [Theory]
        [InlineData("distance", SortOrder.Ascending, "distance", SortOrder.Ascending)]
        [InlineData("order", SortOrder.Descending, "order", SortOrder.Ascending)]
        [InlineData(null, SortOrder.Descending, "order", SortOrder.Ascending)]
        public void TheAddressCarriesTheSortAndCustomOrderIsOnlyAscending(string key, SortOrder order, string expectedKey, SortOrder expectedOrder)
        {
            var asked = new CollectionDetailScreenAddress("alps", "route", key == null ? null : new SortSettings(RouteSorting, key, order));

            // Reads the sort back from the address alone, checked against the same options.
            var read = new SortSettings(RouteSorting, asked);

            Assert.Equal((expectedKey, expectedOrder), (read.SortKey, read.SortOrder));
        }

        [Fact]
        public void ParametersThatAreEqualFindTheSameEntryWhetherAValueIsANumberOrItsText()
        {
            // The route id is added once as the number 7 and once as the text "7". The two results
            // must be equal and hash alike, because the dictionary lookup with asText must find
            // the entry stored under asNumber.
            var asNumber = AddressParameters.Builder().Add("route-id", 7).Add("collection-slug", "alps").Build();
            var asText = AddressParameters.Builder().Add("route-id", "7").Add("collection-slug", "alps").Build();
            var loaded = new Dictionary<AddressParameters, string> { [asNumber] = "Stelvio" };

            Assert.Equal(asNumber, asText);
            Assert.True(loaded.TryGetValue(asText, out var name) && name == "Stelvio");
        }
    }
}
