// Stand-in for the app's time server: SNTP (RFC 4330) over UDP on 127.0.0.1, answering each
// client request with this machine's clock as a primary (stratum 1) server. The answer echoes the
// request's transmit time as its originate time, as the app's client checks.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MPCommon.TimeSync.Sntp.Model;

namespace BackendStandIn
{
    public sealed class Sntp : IDisposable
    {
        private const int PacketSize = 48;
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly UdpClient udp;

        private Sntp(UdpClient udp)
        {
            this.udp = udp;
            Port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        }

        public int Port { get; }

        /// <summary>
        /// Answers on the port (0: a free one) until disposed.
        /// </summary>
        /// <exception cref="IOException">the port is taken</exception>
        public static Sntp Start(int port)
        {
            UdpClient udp;
            try
            {
                udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            }
            catch (SocketException e)
            {
                throw new IOException($"UDP port {port} (SNTP) on 127.0.0.1 is taken or not allowed: {e.Message}", e);
            }
            var server = new Sntp(udp);
            _ = server.Serve();
            return server;
        }

        public void Dispose() => udp.Dispose();

        private async Task Serve()
        {
            while (true)
            {
                UdpReceiveResult request;
                try
                {
                    request = await udp.ReceiveAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    // A client's port that was closed (ICMP port unreachable) shows up here.
                    continue;
                }
                var received = DateTime.UtcNow;
                var packet = request.Buffer;
                if (packet.Length < PacketSize || (Mode)(packet[0] & 0x07) != Mode.Client)
                    continue;

                var answer = new byte[PacketSize];
                answer[0] = (byte)(((int)LeapIndicator.NoWarning << 6) | (packet[0] & 0x38) | (int)Mode.Server);
                answer[1] = (byte)Stratum.Primary;
                answer[2] = packet[2];
                answer[3] = unchecked((byte)-20);
                "LOCL"u8.CopyTo(answer.AsSpan(12));
                // The reference timestamp is written as the receive time; a server following RFC
                // 4330 gives there the time its clock was last set or corrected.
                WriteTimestamp(answer, 16, received);
                Array.Copy(packet, 40, answer, 24, 8);
                WriteTimestamp(answer, 32, received);
                WriteTimestamp(answer, 40, DateTime.UtcNow);
                try
                {
                    await udp.SendAsync(answer, answer.Length, request.RemoteEndPoint);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                }
            }
        }

        private static void WriteTimestamp(byte[] buffer, int offset, DateTime utc)
        {
            var ticks = (utc - NtpEpoch).Ticks;
            var seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            var fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            var value = (seconds << 32) | fraction;
            for (var i = 7; i >= 0; i--)
            {
                buffer[offset + i] = (byte)value;
                value >>= 8;
            }
        }
    }
}
