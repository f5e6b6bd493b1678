/*
 * Builds the app's backend HTTP stack for tests and points it at a local TestServer. The
 * constructor registers the event aggregator with IoC and starts the server. It loads AppConfig
 * with the server's address before any client reads it, then wires token service, request manager
 * and executor in dependency order. Tests call SignIn to give the token service a user. They then
 * build BFF clients from Executor and Options. The JSON helpers produce tokens whose payload
 * carries the given user id.
 */
using System;
using System.Text;
using System.Text.Json;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.ContentProvider.Api;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.Bff;
using Sydenor.Backend.Jwt;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Core;
using Sydenor.Tests.Http;

namespace Sydenor.Tests.Backend
{
    /// <summary>
    /// A clock the test moves.
    /// </summary>
    public sealed class TestClock : ICurrentDateTimeProvider
    {
        /// <summary>
        /// Starts at a fixed UTC instant so every run sees the same time; tests assign Now to move
        /// the clock, and both GetNow and UnixTimeMilliseconds read it.
        /// </summary>
        public DateTime Now { get; set; } = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Utc);

        public DateTime GetNow() => Now;

        /// <summary>
        /// Now has Utc kind by default, so the offset is zero and the result is plain Unix
        /// milliseconds; a Now assigned with Local kind would be converted with the machine's
        /// offset.
        /// </summary>
        public long UnixTimeMilliseconds() => new DateTimeOffset(Now).ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// The app's backend calls wired as its container wires them (token service, request manager,
    /// BFF executor and client options), with AppConfig pointing the BFF at a TestServer on 127.0.0.1.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        public Backend()
        {
            // Property initializers run before this body, so Messenger already exists here; IoC
            // answers only IEventAggregator, and every other lookup gets null.
            IoC.GetInstance = (type, key) => type == typeof(IEventAggregator) ? Messenger : null;
            Server = new TestServer();
            // Must run before anything reads AppConfig.Services, because Options takes its BFF
            // host from there; the server is created first since its BaseUri is needed.
            AppConfig.LoadForTests($"BffApiUrl={Server.BaseUri}");
            var config = new SydenorHttpConfig();
            Clients = new HttpClientFactory(new UserAgentProvider(config));
            TokenData = new OauthTokenOperationDataFactory(new Secrets());
            // The token service reads expiry times from Clock, so moving Clock.Now moves token
            // ageing.
            Tokens = new SydenorOAuthTokenService(Messenger, Clock, new JwtTokenDataProvider(), Clients, TokenData);
            Requests = new HttpRequestManager(Clients, Tokens, new CancellationManager(new CancellationSourceProvider()), config);
            // Each object takes the one built before it, so this order cannot change.
            Executor = new BffHttpExecutor(Requests, Tokens);
        }

        public TestServer Server { get; }
        public EventAggregator Messenger { get; } = new EventAggregator();
        public TestClock Clock { get; } = new TestClock();
        public HttpClientFactory Clients { get; }
        public OauthTokenOperationDataFactory TokenData { get; }
        public SydenorOAuthTokenService Tokens { get; }
        public HttpRequestManager Requests { get; }
        public IBffOperationExecutor Executor { get; }

        // The client options the container gives every BFF client.
        public BffClientOptions Options => new BffClientOptions
        {
            BffUrlHost = AppConfig.Services.BffApiUrl.ToString(),
            SendFirebaseUidViaHeader = false,
            DeserializationFunc = (stream, type) => JsonSerializer.Deserialize(stream, type, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                Converters = { new ContentProviderBffResponseDeserializer(), new ContentContractDataBffResponseDeserializer() },
                NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString
            }),
            SerializationFunc = obj => JsonSerializer.Serialize(obj, (JsonSerializerOptions)null)
        };

        /// <summary>
        /// The header and payload are base64url-encoded JSON, and the third segment is a constant;
        /// for example, Jwt("fb-7") carries {"user_id":"fb-7"} as its payload.
        /// </summary>
        public static string Jwt(string userId)
        {
            static string Part(string json) => JwtHelper.Base64UrlEncode(Encoding.UTF8.GetBytes(json));
            return Part("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Part("{\"user_id\":\"" + userId + "\"}") + ".c2ln";
        }

        /// <summary>
        /// Doubled braces in the interpolated string become literal braces, giving an OAuth token
        /// response body with the given refresh token and lifetime.
        /// </summary>
        public static string TokenJson(string userId, string refreshToken, int expiresIn = 3600) =>
            $"{{\"token_type\":\"Bearer\",\"access_token\":\"{Jwt(userId)}\",\"refresh_token\":\"{refreshToken}\",\"expires_in\":{expiresIn}}}";

        // A signed-in user, as after login.
        public void SignIn(string userId, int expiresIn = 3600) =>
            Tokens.Init(new OAuth2Token(new OAuthTokenApiResponse
            {
                TokenType = "Bearer", AccessToken = Jwt(userId), RefreshToken = "refresh-" + userId, ExpiresIn = expiresIn
            }), new SydenorUserRefreshService(Clients, TokenData));

        /// <summary>
        /// Only the server is released; IoC.GetInstance still points at this instance's Messenger
        /// until another test replaces it.
        /// </summary>
        public void Dispose() => Server.Dispose();

        /// <summary>
        /// Gives the token operation data factory a fixed client id and secret.
        /// </summary>
        private sealed class Secrets : IClientSecretContainer
        {
            public string GetClientId() => "test-client";
            public string GetClientSecret() => "test-secret";
        }
    }
}
