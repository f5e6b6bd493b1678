using System;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP;
using BestHTTP.Connections;
using BestHTTP.SignalRCore;

namespace Sydenor.Backend.Network.SignalR.SignalRProvider
{
    /// <inheritdoc /> 
    public class SignalRBestHttp : ISignalRProvider
    {
        private HubConnection signalRConnection;

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.OnConnectionStateChange"/> 
        public event Action OnConnectionStateChange;

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.OnError"/> 
        public event Action<string> OnError;

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.OnReconnected"/> 
        public event Action OnReconnected;

        private Uri Uri { get; }

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.State"/> 
        public SignalRStateType State
        {
            get
            {
                // Before the first ConnectAsync, and after a completed DisconnectAsync, the state
                // reads as Initial.
                if (signalRConnection == null)
                {
                    return SignalRStateType.Initial;
                }

                // Any state not listed here is also reported as Initial.
                return signalRConnection.State switch
                {
                    ConnectionStates.Authenticating => SignalRStateType.Authenticating,
                    ConnectionStates.Closed => SignalRStateType.Closed,
                    ConnectionStates.Connected => SignalRStateType.Connected,
                    ConnectionStates.Initial => SignalRStateType.Initial,
                    ConnectionStates.Negotiating => SignalRStateType.Negotiating,
                    ConnectionStates.Reconnecting => SignalRStateType.Reconnecting,
                    ConnectionStates.Redirected => SignalRStateType.Redirected,
                    ConnectionStates.CloseInitiated => SignalRStateType.CloseInitiated,
                    _ => SignalRStateType.Initial
                };
            }
        }

        /// <inheritdoc /> 
        public IAuthenticationProvider AuthenticationProvider { get; }

        /// <inheritdoc /> 
        public IRetryPolicy ReconnectPolicy { get; }

        /// <inheritdoc /> 
        public SignalRBestHttp(Uri uri, IAuthenticationProvider authenticationProvider,
                                IRetryPolicy reconnectPolicy = null)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
            AuthenticationProvider = authenticationProvider ??
                throw new ArgumentNullException(nameof(authenticationProvider));
            // Without a policy given, each provider gets its own SignalRDefaultRetryPolicy, whose
            // counter starts again with each reconnect.
            ReconnectPolicy = reconnectPolicy ?? new SignalRDefaultRetryPolicy();
        }

        /// <summary>
        /// Creates a fresh <see cref="HubConnection"/>. Called once per <see cref="ConnectAsync"/>
        /// so that a retry after a failure starts from clean BestHTTP state.
        /// </summary>
        private HubConnection BuildConnection()
        {
            // Messages use the JSON protocol with the custom encoder, which ends each frame with
            // byte 30.
            var connection = new HubConnection(Uri, new JsonProtocol(new SignalRBestHttpJsonEncoder()))
            {
                AuthenticationProvider = AuthenticationProvider,
                ReconnectPolicy = ReconnectPolicy,
            };
            WireHandlers(connection);
            return connection;
        }

        private void WireHandlers(HubConnection connection)
        {
            connection.OnConnected    += SignalRConnectionOnConnected;
            connection.OnError        += SignalRConnectionOnError;
            connection.OnClosed       += SignalRConnectionOnClosed;
            connection.OnReconnecting += SignalRConnectionOnReconnecting;
            connection.OnReconnected  += SignalRConnectionOnReconnected;
        }

        private void UnwireHandlers(HubConnection connection)
        {
            if (connection == null) return;
            connection.OnConnected    -= SignalRConnectionOnConnected;
            connection.OnError        -= SignalRConnectionOnError;
            connection.OnClosed       -= SignalRConnectionOnClosed;
            connection.OnReconnecting -= SignalRConnectionOnReconnecting;
            connection.OnReconnected  -= SignalRConnectionOnReconnected;
        }

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.ConnectAsync"/>
        /// <remarks>
        /// Each call allocates a fresh <see cref="HubConnection"/>. The previous instance is discarded
        /// (and disconnected best-effort).
        /// </remarks>
        public async Task ConnectAsync()
        {
            var oldConnection = signalRConnection;
            var newConnection = BuildConnection();

            try
            {
                // Publish the new connection first so callbacks fired while it is connecting are routed to it.
                signalRConnection = newConnection;
                // While this await runs, State and On act on the new connection, not the old one.
                await newConnection.ConnectAsync();
            }
            catch
            {
                // On failure leave the caller to retry; the half-open instance is discarded by the next call.
                UnwireHandlers(newConnection);
                throw;
            }

            // The old connection is closed only after the new one is up, and its errors are
            // ignored so they cannot fail a connect that succeeded.
            if (oldConnection != null)
            {
                try
                {
                    // Handlers come off first, so closing the old connection raises no events for
                    // this provider.
                    UnwireHandlers(oldConnection);
                    if (oldConnection.State != ConnectionStates.CloseInitiated &&
                        oldConnection.State != ConnectionStates.Closed)
                    {
                        await oldConnection.CloseAsync();
                    }
                }
                catch
                {
                    /*ignore*/
                }
            }
        }

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.DisconnectAsync"/>
        public async Task DisconnectAsync()
        {
            var conn = signalRConnection;
            if (conn == null) return;
            // A close already in progress returns early and keeps the reference and handlers in
            // place.
            if (conn.State == ConnectionStates.CloseInitiated) return;
            try
            {
                await conn.CloseAsync().ConfigureAwait(false);
            }
            finally
            {
                // Only drop the reference if it's still the one we closed; a newer connection may have
                // been established during the await and must not be overwritten with null.
                if (ReferenceEquals(signalRConnection, conn))
                {
                    UnwireHandlers(conn);
                    signalRConnection = null;
                }
                else
                {
                    UnwireHandlers(conn);
                }
            }
        }

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.On(string,System.Action)"/>
        public void On(string methodName, Action callback) => RequireConnection("On").On(methodName, callback);

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.On{T1}"/>
        public void On<T1>(string methodName, Action<T1> callback) => RequireConnection("On").On(methodName, callback);

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.On{T1,T2}"/>
        public void On<T1, T2>(string methodName, Action<T1, T2> callback) => RequireConnection("On").On(methodName, callback);

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.On{T1,T2,T3}"/>
        public void On<T1, T2, T3>(string methodName, Action<T1, T2, T3> callback) => RequireConnection("On").On(methodName, callback);

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.SendAsync(string,object[])"/>
        public async Task<object> SendAsync(string target, params object[] args) =>
            await RequireReadyConnection(target).SendAsync(target, args);

        /// <inheritdoc cref="Sydenor.Backend.Network.SignalR.ISignalRProvider.SendAsync(string,CancellationToken,object[])"/>
        public async Task<object> SendAsync(string target, CancellationToken cancellationToken = default, params object[] args) =>
            await RequireReadyConnection(target).SendAsync(target, cancellationToken, args);

        /// <summary>
        /// Returns the live connection or throws a clear, contextual exception when there is none.
        /// </summary>
        private HubConnection RequireConnection(string operation)
        {
            var conn = signalRConnection;
            if (conn == null)
                throw new InvalidOperationException(
                    $"SignalR connection is not initialized for '{operation}' (state={State}).");
            return conn;
        }

        /// <summary>
        /// Like <see cref="RequireConnection"/>, but also fails fast if the connection is not in the
        /// <c>Connected</c> state.
        /// </summary>
        private HubConnection RequireReadyConnection(string target)
        {
            var conn = signalRConnection;
            // Sending in any state other than Connected, including Reconnecting, throws at once
            // instead of being queued.
            if (conn == null || conn.State != ConnectionStates.Connected)
                throw new InvalidOperationException(
                    $"Cannot send '{target}': SignalR connection is not ready (state={State}).");
            return conn;
        }

        /// <summary>
        /// Connection state obtained method
        /// </summary>
        private void SignalRConnectionOnClosed(HubConnection obj) => OnConnectionStateChange?.Invoke();

        /// <summary>
        /// Connection state obtained method
        /// </summary>
        /// <param name="obj"></param>
        private void SignalRConnectionOnConnected(HubConnection obj) => OnConnectionStateChange?.Invoke();

        /// <summary>
        /// Connection state obtained method
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void SignalRConnectionOnError(HubConnection arg1, string arg2)
        {
            // Subscribers get the error text before the state-change notice.
            OnError?.Invoke(arg2);
            OnConnectionStateChange?.Invoke();
        }

        /// <summary>
        /// Connection state obtained method
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void SignalRConnectionOnReconnecting(HubConnection arg1, string arg2) => OnConnectionStateChange?.Invoke();

        /// <summary>
        /// Connection state obtained method
        /// </summary>
        /// <param name="obj"></param>
        private void SignalRConnectionOnReconnected(HubConnection obj)
        {
            OnReconnected?.Invoke();
            OnConnectionStateChange?.Invoke();
        }
    }
}
