/*
 * Exposes the current network status and a change event; RefreshAsync comes from IRefreshable.
 */
using Sydenor.Backend.NetworkChecking.Model;
using Sydenor.Backend.Refreshing;
using System;

namespace Sydenor.Backend.NetworkChecking
{
    public interface INetworkCheckingManager : IRefreshable
    {
        event Action<NetworkCheckingStatus> StatusChanged;

        NetworkCheckingStatus CurrentStatus { get; }
    }
}
