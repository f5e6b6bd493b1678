/*
 * Drives the typed backend client against a local HttpListener. Each test starts Serve before
 * making its client call. Serve waits for that single request, records its method, path, Accept
 * header, body and query, and answers with the status and body the test chose. The client's
 * options point at the listener and use System.Text.Json for both directions. HttpExecutor sends
 * each built request as is.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Requests;
using Xunit;

namespace Sydenor.Tests.BffClient
{
    /// <summary>
    /// The typed client against an HTTP listener on 127.0.0.1 that answers what each test sets.
    /// </summary>
    public class BffClientTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string host;
        /// <summary>
        /// Set by Serve from the last request; it is read only after that Serve task has been
        /// awaited.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection query;

        public BffClientTests()
        {
            // Binding to port 0 lets the OS pick a free port, which is read back and released for
            // the HttpListener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end in a forward slash.
            host = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(host);
            listener.Start();
        }

        public void Dispose() => listener.Close();

        [Fact]
        public async Task UpdateRouteCollection_SendsTheBodyAndParsesTheReply()
        {
            // Serve is not awaited yet: its GetContextAsync must be pending before the client
            // sends, and awaiting it first would wait for a request that never comes.
            var served = Serve(200, "{\"name\":\"Favourites\",\"slug\":\"fav\",\"itemsCount\":1,"
                                    + "\"routes\":[{\"id\":7,\"name\":\"Alpe\",\"distanceMeters\":13800.5}]}");

            var detail = await RoutesClient().UpdateRouteCollectionAsync(
                "fav", new System.Collections.Generic.List<string> { "7" }, null, null);

            var (method, path, accept, body) = await served;
            Assert.Equal("PUT", method);
            Assert.Equal("/routes/collections/fav", path);
            Assert.Equal("application/json", accept);
            // The serializer's null options keep C# property names, hence "AddedItems" rather than
            // a camelCase name.
            Assert.Equal(new[] { "7" }, JsonDocument.Parse(body).RootElement.GetProperty("AddedItems")
                .EnumerateArray().Select(e => e.GetString()));
            Assert.Equal("fav", detail.Slug);
            Assert.Equal(1, detail.ItemsCount);
            Assert.Equal(7, Assert.Single(detail.Routes).Id);
            Assert.Equal(13800.5, detail.Routes[0].DistanceMeters);
        }

        /// <summary>
        /// A 404 with a plain body gives the base exception type. A 422 with an error body gives
        /// the error type with code E42. A 500 with a non-JSON body still gives the error type, but
        /// with no code.
        /// </summary>
        [Theory]
        [InlineData(404, "no such collection", typeof(BffApiException), null)]
        [InlineData(422, "{\"traceId\":\"t1\",\"code\":\"E42\",\"message\":\"bad slug\"}", typeof(BffApiErrorException), "E42")]
        [InlineData(500, "not json", typeof(BffApiErrorException), null)]
        public async Task NonSuccessStatus_Throws(int status, string body, Type expected, string errorCode)
        {
            var served = Serve(status, body);

            var ex = await Assert.ThrowsAnyAsync<BffApiException>(() => RoutesClient().GetRouteTagsAsync());
            await served;

            Assert.IsType(expected, ex);
            Assert.Equal((HttpStatusCode)status, ex.StatusCode);
            if (ex is BffApiErrorException apiError)
            {
                Assert.Equal(errorCode, apiError.Error?.Code);
            }
            else
            {
                // For the base exception, the raw reply body must appear in the message.
                Assert.Contains(body, ex.Message);
            }
        }

        [Fact]
        public async Task QueryValues_ReachTheServerAsGiven()
        {
            var served = Serve(200, "[]");
            await BffClientFactory.CreateUserClient(new HttpExecutor(), Options()).SearchUsersAsync("Tom & Jerry");
            await served;
            // "&" must arrive escaped; otherwise the server would split it into another parameter
            // and read only "Tom ".
            Assert.Equal("Tom & Jerry", query["username"]);

            served = Serve(200, "\"on\"");
            await BffClientFactory.CreateFeatureFlagsClient(new HttpExecutor(), Options()).Get(
                new FeatureFlagBff { Flag = "mode", Type = FeatureFlagType.String },
                new System.Collections.Generic.List<FeatureFlagContext> { new FeatureFlagContext { Kind = "user", Key = "a+b@c" } },
                "x y");
            await served;
            // An unescaped "+" would decode as a space, giving "a b@c".
            Assert.Equal("a+b@c", query["context[0].Key"]);
            Assert.Equal("x y", query["defaultValue"]);
        }

        private IBffRoutesClient RoutesClient() => BffClientFactory.CreateRoutesClient(new HttpExecutor(), Options());

        /// <summary>
        /// Case-insensitive reading lets camelCase replies such as "itemsCount" fill PascalCase
        /// properties.
        /// </summary>
        private BffClientOptions Options() => new BffClientOptions
        {
            BffUrlHost = host,
            DeserializationFunc = (stream, type) => JsonSerializer.Deserialize(stream, type,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }),
            SerializationFunc = obj => JsonSerializer.Serialize(obj, (JsonSerializerOptions)null)
        };

        /// <summary>
        /// Answers the next request with the given status and body; yields what was asked.
        /// </summary>
        private async Task<(string method, string path, string accept, string body)> Serve(int status, string reply)
        {
            // Waits for exactly one request, so each Serve call answers one client call.
            var context = await listener.GetContextAsync();
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = await reader.ReadToEndAsync();
            }

            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
            // The query is stored after the response is closed, so it is ready once the test
            // awaits this task.
            query = context.Request.QueryString;
            return (context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers["Accept"], body);
        }

        /// <summary>
        /// Sends each operation's request as built, the way the app's executor hands it on.
        /// </summary>
        private sealed class HttpExecutor : IBffOperationExecutor
        {
            /// <summary>
            /// One static HttpClient serves every executor instance.
            /// </summary>
            private static readonly HttpClient Http = new HttpClient();

            public Task<HttpResponseMessage> ExecuteBffOperationAsync(IBffOperation operation)
                => Http.SendAsync(operation.CreateRequest(), operation.CancellationToken);
        }
    }
}
