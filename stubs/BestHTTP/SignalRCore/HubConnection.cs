// Stand-in for BestHTTP.SignalRCore.HubConnection (BestHTTP): a SignalR Core hub connection. The
// work is handed on to the ASP.NET Core SignalR client (Microsoft.AspNetCore.SignalR.Client, with
// its Newtonsoft.Json hub protocol): this class runs BestHTTP's pre-authentication, lets the
// authentication provider prepare each request, maps the reconnect policy, encodes the arguments
// it sends and converts the values its handlers receive through the protocol's encoder, and raises
// BestHTTP's events. As BestHTTP does on the engine, events and handlers run on the main thread
// once one runs the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.PlatformSupport.Memory;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using ClientConnection = Microsoft.AspNetCore.SignalR.Client.HubConnection;

namespace BestHTTP.SignalRCore
{
    public sealed class HubConnection
    {
        private readonly List<(string Method, int ArgCount, Action<object[]> Handler)> handlers =
            new List<(string, int, Action<object[]>)>();
        private ClientConnection connection;

        public HubConnection(Uri hubUri, IProtocol protocol)
        {
            Uri = hubUri ?? throw new ArgumentNullException(nameof(hubUri));
            Protocol = protocol ?? throw new ArgumentNullException(nameof(protocol));
        }

        private Uri Uri { get; }

        private IProtocol Protocol { get; }

        public IAuthenticationProvider AuthenticationProvider { get; set; }

        /// <summary>
        /// Null: no automatic reconnect.
        /// </summary>
        public IRetryPolicy ReconnectPolicy { get; set; }

        public ConnectionStates State { get; private set; } = ConnectionStates.Initial;

        public event Action<HubConnection> OnConnected;

        public event Action<HubConnection, string> OnError;

        public event Action<HubConnection> OnClosed;

        public event Action<HubConnection, string> OnReconnecting;

        public event Action<HubConnection> OnReconnected;

        public async Task<HubConnection> ConnectAsync()
        {
            if (State != ConnectionStates.Initial && State != ConnectionStates.Closed)
            {
                throw new InvalidOperationException($"Connect called in state {State}");
            }

            try
            {
                var auth = AuthenticationProvider;
                if (auth != null && auth.IsPreAuthRequired)
                {
                    State = ConnectionStates.Authenticating;
                    await AuthenticateAsync(auth).ConfigureAwait(false);
                }

                // The state goes from Negotiating straight to Connected: the ASP.NET Core client
                // follows negotiate redirects itself, so Redirected, which BestHTTP enters on such
                // a redirect, is never set by this stub.
                State = ConnectionStates.Negotiating;
                connection = Build();
                await connection.StartAsync().ConfigureAwait(false);
                State = ConnectionStates.Connected;
            }
            catch (Exception e)
            {
                State = ConnectionStates.Closed;
                Raise(() => OnError?.Invoke(this, e.Message));
                throw;
            }

            Raise(() => OnConnected?.Invoke(this));
            return this;
        }

        public async Task<HubConnection> CloseAsync()
        {
            var current = connection;
            if (current == null)
            {
                State = ConnectionStates.Closed;
                return this;
            }

            State = ConnectionStates.CloseInitiated;
            await current.StopAsync().ConfigureAwait(false);
            return this;
        }

        public void On(string methodName, Action callback) =>
            AddHandler(methodName, 0, args => callback());

        public void On<T1>(string methodName, Action<T1> callback) =>
            AddHandler(methodName, 1, args => callback(Convert<T1>(args[0])));

        public void On<T1, T2>(string methodName, Action<T1, T2> callback) =>
            AddHandler(methodName, 2, args => callback(Convert<T1>(args[0]), Convert<T2>(args[1])));

        public void On<T1, T2, T3>(string methodName, Action<T1, T2, T3> callback) =>
            AddHandler(methodName, 3, args => callback(Convert<T1>(args[0]), Convert<T2>(args[1]), Convert<T3>(args[2])));

        /// <summary>
        /// Sends a hub method call that expects no answer; the task ends when it has been sent.
        /// </summary>
        public Task<object> SendAsync(string target, params object[] args) =>
            SendAsync(target, CancellationToken.None, args);

        public async Task<object> SendAsync(string target, CancellationToken cancellationToken, params object[] args)
        {
            var current = connection;
            if (current == null || State != ConnectionStates.Connected)
            {
                throw new InvalidOperationException($"Send called in state {State}");
            }

            var encoded = (args ?? Array.Empty<object>()).Select(Encode).ToArray();
            await current.SendCoreAsync(target, encoded, cancellationToken).ConfigureAwait(false);
            return null;
        }

        private Task AuthenticateAsync(IAuthenticationProvider auth)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            OnAuthenticationSuccededDelegate succeeded = null;
            OnAuthenticationFailedDelegate failed = null;
            succeeded = provider => done.TrySetResult(true);
            failed = (provider, reason) => done.TrySetException(new Exception("Authentication failed: " + reason));
            auth.OnAuthenticationSucceded += succeeded;
            auth.OnAuthenticationFailed += failed;
            auth.StartAuthentication();
            return done.Task.ContinueWith(t =>
            {
                auth.OnAuthenticationSucceded -= succeeded;
                auth.OnAuthenticationFailed -= failed;
                return t;
            }, TaskScheduler.Default).Unwrap();
        }

        private ClientConnection Build()
        {
            var auth = AuthenticationProvider;
            var uri = auth?.PrepareUri(Uri) ?? Uri;
            var builder = new HubConnectionBuilder()
                .WithUrl(uri, options =>
                {
                    if (auth == null)
                    {
                        return;
                    }
                    options.HttpMessageHandlerFactory = inner => new AuthenticationHandler(auth, inner);
                    options.WebSocketConfiguration = ws =>
                    {
                        var request = new HTTPRequest(new UriBuilder(uri) { Scheme = uri.Scheme == "http" ? "ws" : "wss" }.Uri);
                        auth.PrepareRequest(request);
                        foreach (var header in request.Headers)
                        {
                            ws.SetRequestHeader(header.Key, header.Value);
                        }
                    };
                })
                .AddNewtonsoftJsonProtocol();

            if (ReconnectPolicy != null)
            {
                builder.WithAutomaticReconnect(new RetryPolicyAdapter(ReconnectPolicy));
            }

            var built = builder.Build();
            built.Closed += error =>
            {
                if (!ReferenceEquals(connection, built)) return Task.CompletedTask;
                State = ConnectionStates.Closed;
                if (error != null)
                    Raise(() => OnError?.Invoke(this, error.Message));
                else
                    Raise(() => OnClosed?.Invoke(this));
                return Task.CompletedTask;
            };
            built.Reconnecting += error =>
            {
                State = ConnectionStates.Reconnecting;
                Raise(() => OnReconnecting?.Invoke(this, error?.Message));
                return Task.CompletedTask;
            };
            built.Reconnected += connectionId =>
            {
                State = ConnectionStates.Connected;
                Raise(() => OnReconnected?.Invoke(this));
                return Task.CompletedTask;
            };

            lock (handlers)
            {
                foreach (var (method, argCount, handler) in handlers)
                {
                    Register(built, method, argCount, handler);
                }
            }
            return built;
        }

        private void AddHandler(string method, int argCount, Action<object[]> handler)
        {
            lock (handlers)
            {
                handlers.Add((method, argCount, handler));
            }
            var current = connection;
            if (current != null)
            {
                Register(current, method, argCount, handler);
            }
        }

        private void Register(ClientConnection target, string method, int argCount, Action<object[]> handler)
        {
            var types = Enumerable.Repeat(typeof(JToken), argCount).ToArray();
            target.On(method, types, (args, state) =>
            {
                Raise(() => handler(args));
                return Task.CompletedTask;
            }, null);
        }

        private object Encode(object value)
        {
            var encoder = Protocol.Encoder;
            BufferSegment segment = encoder.Encode(value);
            // The encoder ends a message with the JSON protocol's record separator (byte 30); the
            // message handed on is what comes before it.
            int count = segment.Count > 0 && segment.Data[segment.Offset + segment.Count - 1] == 30 ? segment.Count - 1 : segment.Count;
            return encoder.DecodeAs<JToken>(new BufferSegment(segment.Data, segment.Offset, count));
        }

        private T Convert<T>(object value)
        {
            var converted = Protocol.Encoder.ConvertTo(typeof(T), value);
            return converted == null ? default : (T)converted;
        }

        private static void Raise(Action action)
        {
            if (EngineLoop.HasMainThread && !EngineLoop.IsMainThread)
            {
                EngineLoop.MainThreadContext.Post(_ => action(), null);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Lets the authentication provider prepare every HTTP request of the connection (negotiate,
        /// long polling, server-sent events).
        /// </summary>
        private sealed class AuthenticationHandler : DelegatingHandler
        {
            private readonly IAuthenticationProvider provider;

            public AuthenticationHandler(IAuthenticationProvider provider, HttpMessageHandler inner) : base(inner)
            {
                this.provider = provider;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var prepared = new HTTPRequest(request.RequestUri);
                provider.PrepareRequest(prepared);
                request.RequestUri = prepared.Uri;
                foreach (var header in prepared.Headers)
                {
                    request.Headers.Remove(header.Key);
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                return base.SendAsync(request, cancellationToken);
            }
        }

        private sealed class RetryPolicyAdapter : Microsoft.AspNetCore.SignalR.Client.IRetryPolicy
        {
            private readonly IRetryPolicy policy;

            public RetryPolicyAdapter(IRetryPolicy policy)
            {
                this.policy = policy;
            }

            public TimeSpan? NextRetryDelay(Microsoft.AspNetCore.SignalR.Client.RetryContext retryContext)
            {
                return policy.GetNextRetryDelay(new RetryContext
                {
                    PreviousRetryCount = (uint)retryContext.PreviousRetryCount,
                    ElapsedTime = retryContext.ElapsedTime,
                    RetryReason = retryContext.RetryReason?.Message,
                });
            }
        }
    }
}
