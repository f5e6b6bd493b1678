#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.SignalRCore;

namespace Sydenor.Backend.Network.SignalR
{
    /// <summary>
    /// Wraps a BestHTTP SignalR Core hub connection in app-level state, events and handlers.
    /// </summary>
    public interface ISignalRProvider
    {
        // Events
        public event Action? OnConnectionStateChange;
        /// <summary>
        /// The error text may be null.
        /// </summary>
        public event Action<string?>? OnError;
        public event Action? OnReconnected;

        // Lifecycle
        public SignalRStateType State { get; }
        /// <summary>
        /// Each call makes a fresh connection with no handlers, so handlers are registered with On
        /// after every connect; On before the first connect throws.
        /// </summary>
        public Task ConnectAsync();
        public Task DisconnectAsync();

        // Invocation
        public Task<object> SendAsync(string target, params object?[] args);
        /// <summary>
        /// The overload with a token lets callers cancel the call.
        /// </summary>
        public Task<object> SendAsync(string target, CancellationToken cancellationToken = default, params object?[] args);

        // Contract
        public IAuthenticationProvider AuthenticationProvider { get; }
        /// <summary>
        /// Null means no automatic reconnect.
        /// </summary>
        public IRetryPolicy? ReconnectPolicy { get; }
        
        /// <summary>
        /// Generic overloads take 0 to 3 typed hub arguments.
        /// </summary>
        public void On(string methodName, Action callback);
        public void On<T1>(string methodName, Action<T1> callback);
        public void On<T1, T2>(string methodName, Action<T1, T2> callback);
        public void On<T1, T2, T3>(string methodName, Action<T1, T2, T3> callback);
    }
}
