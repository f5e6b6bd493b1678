/*
 * Checks that the default time synchronizer accepts an SNTP answer only from a synchronized
 * server. A small UDP server on loopback answers each request with a clock ten seconds ahead. The
 * test points the static TimeSynchronizerFactory.NtpServer at that server and restores the
 * previous value in finally, so the setting does not outlive the test.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MPCommon.TimeSync;
using Xunit;

namespace Sydenor.Tests.Multiplayer
{
    public class TimeSyncTests
    {
        /// <summary>
        /// An SNTP server on 127.0.0.1 whose clock runs 10 s ahead, answering with the given leap
        /// indicator and stratum.
        /// </summary>
        private static async Task ServeAsync(UdpClient udp, int leap, byte stratum, CancellationToken ct)
        {
            var epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            while (!ct.IsCancellationRequested)
            {
                var request = await udp.ReceiveAsync(ct);
                var answer = new byte[48];
                // This is the first byte of the 48-byte NTP header. The leap indicator takes the
                // top two bits, then version 4 and mode 4 (server). Leap 3 marks an unsynchronized
                // clock.
                answer[0] = (byte)((leap << 6) | (4 << 3) | 4);
                answer[1] = stratum;
                // Echoes the request's transmit timestamp (bytes 40 to 47) as the originate
                // timestamp (bytes 24 to 31). This lets the client match the answer to its request
                // and measure the round trip.
                Array.Copy(request.Buffer, 40, answer, 24, 8);
                var ticks = (DateTime.UtcNow.AddSeconds(10) - epoch).Ticks;
                // Builds the NTP timestamp: whole seconds since 1900 in the upper 32 bits and the
                // fraction scaled to 2^32 in the lower. For example, half a second is 5,000,000
                // ticks, and 5,000,000 * 2^32 / 10,000,000 = 0x80000000.
                var value = ((ulong)(ticks / TimeSpan.TicksPerSecond) << 32)
                            | ((ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond);
                // Writes the value big-endian into both the receive timestamp (offset 32) and the
                // transmit timestamp (offset 40), placing the lowest byte at the highest index.
                for (var i = 7; i >= 0; i--, value >>= 8)
                    answer[32 + i] = answer[40 + i] = (byte)value;
                await udp.SendAsync(answer, answer.Length, request.RemoteEndPoint);
            }
        }

        /// <summary>
        /// Leap 3 or stratum 0 must make SynchronizeAsync throw. Leap 0 with stratum 2 must yield
        /// an offset near +10 s from four packets.
        /// </summary>
        [Theory]
        [InlineData(0, 2, true)]
        [InlineData(3, 2, false)]
        [InlineData(0, 0, false)]
        public async Task Default_synchronizer_takes_the_offset_only_from_a_synchronized_server(int leap, byte stratum, bool succeeds)
        {
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            using var cts = new CancellationTokenSource();
            var serving = ServeAsync(udp, leap, stratum, cts.Token);
            var previous = TimeSynchronizerFactory.NtpServer;
            TimeSynchronizerFactory.NtpServer = $"127.0.0.1:{((IPEndPoint)udp.Client.LocalEndPoint).Port}";
            try
            {
                var synchronizer = TimeSynchronizerFactory.CreateDefault();
                if (succeeds)
                {
                    var result = await synchronizer.SynchronizeAsync();
                    Assert.InRange(result.Offset.TotalSeconds, 9.5, 10.5);
                    Assert.Equal(4, result.Packets.Count);
                }
                else
                {
                    await Assert.ThrowsAsync<InvalidOperationException>(() => synchronizer.SynchronizeAsync());
                }
            }
            finally
            {
                TimeSynchronizerFactory.NtpServer = previous;
                cts.Cancel();
                // Cancelling ends the receive loop. WhenAny waits for the loop to finish without
                // rethrowing its cancellation exception.
                await Task.WhenAny(serving);
            }
        }
    }
}
