/*
 * Asynchronous client for a TCP protocol that mirrors BLE operations: service discovery,
 * characteristic discovery, read, write and notification toggling, each addressed by Guid.
 * Connection state changes and incoming notifications arrive as events. SetNewEndpoint and
 * SetUnavailableStatus change the endpoint or the status outside the connect and disconnect calls.
 * Being IDisposable, the client must be disposed when it is no longer used.
 */
using Sydenor.Backend.Device.WahooFtnp.Tcp.Model;
using Sydenor.Backend.Network.Tcp.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Device.WahooFtnp
{
    public interface IWftnpClient : IDisposable
    {
        event EventHandler<WftnpCharacteristicNotificationEventArgs> CharacteristicNotificationReceived;
        event EventHandler<TcpClientStatusEventArgs> StatusChanged;

        Task ConnectAsync(string ip, int port, CancellationToken ct = default);

        Task<Guid[]> GetServicesAsync(CancellationToken ct = default);

        Task<ServiceCharacteristicsResponse> GetServiceCharacteristicsAsync(Guid serviceId, CancellationToken ct = default);

        Task<WftnpReadCharacteristicResponse> ReadCharacteristicAsync(Guid characteristicId, CancellationToken ct = default);

        Task WriteCharacteristicAsync(Guid characteristicId, byte[] data, CancellationToken ct = default);

        Task EnableNotificationsAsync(Guid characteristicId, bool enable, CancellationToken ct = default);

        void Disconnect();

        void SetUnavailableStatus();
        void SetNewEndpoint(string ip, int port);
    }
}
