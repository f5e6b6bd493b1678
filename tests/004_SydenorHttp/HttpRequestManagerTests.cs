/*
 * Sends API operations to an in-process listener through an HttpRequestManager built by
 * TestServer.CreateManager; each test sets the server's handler first. ProbeOperation is a GET
 * whose JSON answer is read as a string dictionary and whose validation includes the auth
 * validators. The tests cover answer parsing and the user agent, the per-operation timeout,
 * one-at-a-time sending on the NetworkChecking queue, and the mapping of 401 bodies to OAuth2
 * exception types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using Xunit;

namespace Sydenor.Tests.Http
{
    /// <summary>
    /// API operations queued through HttpRequestManager against an in-process listener.
    /// </summary>
    public class HttpRequestManagerTests : IDisposable
    {
        private readonly TestServer server = new TestServer();
        private readonly HttpRequestManager manager = TestServer.CreateManager();

        public void Dispose() => server.Dispose();

        private sealed class ProbeOperation : BaseHttpApiOperation<Dictionary<string, string>>
        {
            public ProbeOperation(Uri uri) : base(HttpMethod.Get, uri)
            {
                // Adds the auth validators whose 401 handling the Unauthorized_MapsToTheOAuthError
                // cases check.
                ValidationHandlerBuilder.WithAuthValidators();
            }
        }

        [Fact]
        public async Task QueuedOperation_ParsesTheAnswer_AndSendsTheUserAgent()
        {
            string userAgent = null;
            server.Handler = context =>
            {
                userAgent = context.Request.UserAgent;
                // Echoes the decoded route query value back as JSON. The space and apostrophe must
                // survive URL encoding on the way out and JSON parsing on the way back.
                return TestServer.Answer(context, 200, "{\"name\":\"" + context.Request.QueryString["route"] + "\"}");
            };

            var operation = new ProbeOperation(new Uri(server.BaseUri, "routes"));
            operation.AppendQueryParam("route", "alpe d'huez");
            var result = await operation.SendAsync(manager, QueueId.Main);

            Assert.Equal("alpe d'huez", result["name"]);
            Assert.StartsWith("SYDENOR (", userAgent);
        }

        [Fact]
        public async Task RequestOverItsTimeout_FailsWithTimeoutException()
        {
            server.Handler = async context =>
            {
                // Holds the answer far past the operation's 200 ms timeout, which must surface as
                // TimeoutException.
                await Task.Delay(3000);
                await TestServer.Answer(context, 200, "{}");
            };

            var operation = new ProbeOperation(new Uri(server.BaseUri, "slow")) { Timeout = TimeSpan.FromMilliseconds(200) };

            await Assert.ThrowsAsync<TimeoutException>(() => operation.SendAsync(manager, QueueId.Main));
        }

        [Fact]
        public async Task NetworkCheckingQueue_SendsOneRequestAtATime()
        {
            int running = 0, most = 0;
            server.Handler = async context =>
            {
                var now = Interlocked.Increment(ref running);
                // Records the highest number of handlers running at once. The lock stops
                // concurrent handlers from racing on the read, compare and write of most.
                lock (server) most = Math.Max(most, now);
                // Holding each request for 150 ms makes any overlap visible, because a second
                // request arriving meanwhile would raise most to 2.
                await Task.Delay(150);
                Interlocked.Decrement(ref running);
                await TestServer.Answer(context, 200, "{}");
            };

            var sends = Enumerable.Range(0, 3)
                .Select(i => new ProbeOperation(new Uri(server.BaseUri, "check" + i)).SendAsync(manager, QueueId.NetworkChecking));
            await Task.WhenAll(sends);

            Assert.Equal(3, server.Requests);
            Assert.Equal(1, most);
        }

        /// <summary>
        /// An invalid_grant body gives OAuth2InvalidGrantException with its code, and an
        /// unrecognized_client body gives OAuth2InvalidClientException. A body that is not JSON
        /// gives OAuth2InvalidGrantException without a code.
        /// </summary>
        [Theory]
        [InlineData("{\"code\":\"invalid_grant\",\"message\":\"Refresh token expired\"}", typeof(OAuth2InvalidGrantException), "invalid_grant")]
        [InlineData("{\"code\":\"unrecognized_client\",\"message\":\"Unknown client\"}", typeof(OAuth2InvalidClientException), null)]
        [InlineData("<html>Unauthorized</html>", typeof(OAuth2InvalidGrantException), null)]
        public async Task Unauthorized_MapsToTheOAuthError(string body, Type expected, string code)
        {
            server.Handler = context => TestServer.Answer(context, 401, body);

            var operation = new ProbeOperation(new Uri(server.BaseUri, "me"));
            var error = await Record.ExceptionAsync(() => operation.SendAsync(manager, QueueId.Main));

            Assert.IsType(expected, error);
            // IsType above checks the exact type, not a base type. The as cast yields null for any
            // other type, so the expected Code is null for the client error.
            Assert.Equal(code, (error as OAuth2InvalidGrantException)?.Code);
        }
    }
}
