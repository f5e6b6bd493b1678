/*
 * Runs SydenorOAuthTokenService against the HTTP server held by the Backend helper. It covers
 * login by custom token, refresh of an expired token, rejected refreshes, cancellation during a
 * refresh and unusable answers, plus JWT decoding. TokenEndpoint installs a handler that checks
 * the path, stores each posted JSON body and replies with the status and body picked by the test.
 * A Recorder subscribed to the backend's messenger collects logout and refresh-token messages into
 * published. xUnit builds a new instance for each test, so every test gets its own server and
 * lists, released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Auth.Messages;
using Sydenor.Backend.Jwt;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Tests.Http;
using Xunit;

namespace Sydenor.Tests.Backend.Auth
{
    /// <summary>
    /// Login and token refresh of SydenorOAuthTokenService against the token endpoint on 127.0.0.1.
    /// </summary>
    [Collection("EngineLoop")]
    public class OAuthTests : IDisposable
    {
        private readonly Backend backend = new Backend();
        private readonly List<JsonElement> posted = new List<JsonElement>();
        private readonly List<object> published = new List<object>();
        // The aggregator holds its subscribers weakly.
        private readonly Recorder recorder;

        public OAuthTests()
        {
            recorder = new Recorder(published);
            backend.Messenger.Subscribe(recorder);
        }

        public void Dispose() => backend.Dispose();

        private sealed class Recorder : IHandle<ApiForceLogoutMessage>, IHandle<RefreshTokenChangedMessage>
        {
            private readonly List<object> messages;
            public Recorder(List<object> messages) => this.messages = messages;
            public void Handle(ApiForceLogoutMessage message) => messages.Add(message);
            public void Handle(RefreshTokenChangedMessage message) => messages.Add(message);
        }

        // The token endpoint answers each grant with the given status and body.
        private void TokenEndpoint(Func<JsonElement, (int status, string body)> answer)
        {
            backend.Server.Handler = async context =>
            {
                Assert.Equal("/oauth/token", context.Request.Url.AbsolutePath);
                using var reader = new StreamReader(context.Request.InputStream);
                var request = JsonDocument.Parse(await reader.ReadToEndAsync()).RootElement;
                // Locked because the handler may run on another thread than the test that reads
                // the list afterwards.
                lock (posted) posted.Add(request);
                var (status, body) = answer(request);
                await TestServer.Answer(context, status, body);
            };
        }

        private static string Grant(JsonElement request) => request.GetProperty("grant_type").GetString();

        [Fact]
        public async Task LoginThenAnExpiredTokenIsRefreshedWithTheRefreshToken()
        {
            // The custom-token grant returns a token that expires at once, so the next
            // access-token request must refresh it. Any other grant returns the refreshed pair.
            TokenEndpoint(request => Grant(request) == "custom_token"
                ? (200, Backend.TokenJson("fb-1", "r1", expiresIn: 0))
                : (200, Backend.TokenJson("fb-1b", "r2")));

            var token = await backend.Tokens.ExchangeCustomToken("custom-1");
            backend.Tokens.Init(token, new Sydenor.Backend.Auth.AuthService.SydenorUserRefreshService(backend.Clients, backend.TokenData));
            Assert.Equal("fb-1", backend.Tokens.FirebaseUid);

            var access = await backend.Tokens.GetAccessTokenAsync(CancellationToken.None);

            Assert.Equal(Backend.Jwt("fb-1b"), access);
            Assert.Equal("fb-1b", backend.Tokens.FirebaseUid);
            // There are exactly two posts: the login, then one refresh that sends the first
            // refresh token r1 along with the client id.
            Assert.Equal(new[] { "custom_token", "refresh_token" }, posted.ConvertAll(Grant));
            Assert.Equal("custom-1", posted[0].GetProperty("custom_token").GetString());
            Assert.Equal("r1", posted[1].GetProperty("refresh_token").GetString());
            Assert.Equal("test-client", posted[1].GetProperty("client_id").GetString());
            var changed = Assert.IsType<RefreshTokenChangedMessage>(Assert.Single(published));
            Assert.Equal(("r1", "r2"), (changed.PreviousRefreshToken, changed.RefreshToken));
        }

        /// <summary>
        /// An invalid_grant code and an empty body both give OAuth2InvalidGrantException.
        /// unrecognized_client gives OAuth2InvalidClientException and marks the logout as an
        /// invalid client.
        /// </summary>
        [Theory]
        [InlineData("{\"code\":\"invalid_grant\",\"message\":\"revoked\"}", typeof(OAuth2InvalidGrantException), false)]
        [InlineData("{\"code\":\"unrecognized_client\"}", typeof(OAuth2InvalidClientException), true)]
        [InlineData("", typeof(OAuth2InvalidGrantException), false)]
        public async Task ARejectedRefreshClearsTheTokenAndLogsTheUserOut(string body, Type expected, bool invalidClient)
        {
            TokenEndpoint(_ => (401, body));
            // The user is signed in with an already expired token, so the call goes straight to a
            // refresh, which the endpoint refuses with 401.
            backend.SignIn("fb-2", expiresIn: 0);

            var error = await Assert.ThrowsAnyAsync<Exception>(() => backend.Tokens.GetAccessTokenAsync(CancellationToken.None));

            Assert.IsType(expected, error);
            Assert.False(backend.Tokens.HasUserToken);
            Assert.Null(backend.Tokens.FirebaseUid);
            var logout = Assert.IsType<ApiForceLogoutMessage>(Assert.Single(published));
            // The logout message still names the user who was signed in, although the service has
            // already cleared its uid.
            Assert.Equal(("fb-2", invalidClient), (logout.FirebaseUid, logout.InvalidClient));
        }

        [Fact]
        public async Task ACallerThatCancelsWhileTheTokenIsRefreshedLeavesTheUserSignedIn()
        {
            // RunContinuationsAsynchronously keeps the code awaiting these tasks from running
            // inline inside the call that sets their result.
            var asked = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            backend.Server.Handler = async context =>
            {
                asked.TrySetResult(true);
                await answer.Task;
                await TestServer.Answer(context, 200, Backend.TokenJson("fb-4", "r4"));
            };
            backend.SignIn("fb-4", expiresIn: 0);
            using var cts = new CancellationTokenSource();

            var call = backend.Tokens.GetAccessTokenAsync(cts.Token);
            // Waiting until the request reaches the server makes the cancel land during the
            // refresh; the 5 s limit keeps a stuck refresh from hanging the test.
            await asked.Task.WaitAsync(TimeSpan.FromSeconds(5));
            cts.Cancel();
            answer.SetResult(true);

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => call);
            Assert.True(backend.Tokens.HasUserToken);
            // The caller gets the cancellation, but the token it was refreshing stays in place.
            Assert.Equal("fb-4", backend.Tokens.FirebaseUid);
        }

        /// <summary>
        /// An answer with token type mac, one without an access token and one without a refresh
        /// token each give null.
        /// </summary>
        [Theory]
        [InlineData("{\"token_type\":\"mac\",\"access_token\":\"a\",\"refresh_token\":\"r\",\"expires_in\":60}")]
        [InlineData("{\"token_type\":\"Bearer\",\"access_token\":\"a\",\"expires_in\":60}")]
        [InlineData("{\"token_type\":\"Bearer\",\"refresh_token\":\"r\",\"expires_in\":60}")]
        public async Task ATokenAnswerThatCannotBeUsedGivesNoToken(string body)
        {
            TokenEndpoint(_ => (200, body));

            Assert.Null(await backend.Tokens.ExchangeCustomToken("custom-3"));
        }

        [Fact]
        public async Task WithNoTokenTheUserMustLogIn()
        {
            await Assert.ThrowsAsync<OAuth2InvalidGrantException>(() => backend.Tokens.GetAccessTokenAsync(CancellationToken.None));
            // With no stored token, the call fails with invalid grant before any request reaches
            // the server.
            Assert.Equal(0, backend.Server.Requests);
        }

        /// <summary>
        /// Ids of different lengths, and one with a non-ASCII character and / + ?, give encoded
        /// payloads of differing lengths, so decoding must cope with each padding case.
        /// </summary>
        [Theory]
        [InlineData("a")]
        [InlineData("ab")]
        [InlineData("abc")]
        [InlineData("ü/+?")]
        public void AJwtPayloadIsReadWhateverItsBase64Padding(string userId)
        {
            var token = new JwtTokenDataProvider().Decode(Backend.Jwt(userId));

            Assert.Equal(userId, token.Payload["user_id"].ToString());
            Assert.Equal("HS256", token.Header["alg"].ToString());
        }

        /// <summary>
        /// Both two and four dot-separated parts are refused with ArgumentException.
        /// </summary>
        [Theory]
        [InlineData("abc.def")]
        [InlineData("a.b.c.d")]
        public void ATokenWithoutThreePartsIsRefused(string token)
        {
            Assert.Throws<ArgumentException>(() => new JwtTokenDataProvider().Decode(token));
        }
    }
}
