/*
 * Defines a TCP client contract that covers connecting, reconnecting, disconnecting and reading
 * and writing bytes. The reads and writes come in both async and blocking forms. Status changes
 * are raised through StatusChanged. The status enum that shares this file also has discovery
 * states beyond plain connected and disconnected.
 */
using Sydenor.Backend.Network.Tcp.Model;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Network.Tcp
{
    public interface ITcpClient : IDisposable
    {
        event EventHandler<TcpClientStatusEventArgs> StatusChanged;

        IPEndPoint Endpoint { get; }

        TcpClientConnectionStatusType Status { get; }

        Task ConnectAsync(string ip, int port, CancellationToken ct = default);

        void Disconnect();

        Task ReconnectAsync(CancellationToken ct = default);

        /// <summary>
        /// The returned int is the number of bytes. The overloads that take offset and count work
        /// on part of the array.
        /// </summary>
        Task<int> WriteAsync(byte[] data, CancellationToken ct = default);
        Task<int> WriteAsync(byte[] data, int offset, int count, CancellationToken ct = default);

        Task<int> ReadAsync(byte[] buffer, CancellationToken ct = default);
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct = default);

        int Write(byte[] data);
        int Write(byte[] data, int offset, int count);

        int Read(byte[] buffer);
        int Read(byte[] buffer, int offset, int count);

        bool HasData { get; }

        /// <summary>
        /// Timeouts for connecting, reading and writing are set separately as TimeSpans.
        /// </summary>
        TimeSpan ConnectionTimeout { get; set; }
        TimeSpan ReadTimeout { get; set; }
        TimeSpan WriteTimeout { get; set; }
        bool IsConnected { get; }

        /// <summary>
        /// These three methods set the status or the endpoint directly, without calling
        /// ConnectAsync.
        /// </summary>
        void SetUnavailableStatus();

        void SetDiscovered();

        void SetNewEndpoint(string ip, int port);
    }
}

namespace Sydenor.Backend.Network.Tcp.Model
{
    public enum TcpClientConnectionStatusType
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        Available,
        Unavailable,
        Discovered
    }
}
