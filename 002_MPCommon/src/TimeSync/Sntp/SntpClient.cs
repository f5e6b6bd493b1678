/*
 * Sends one SNTP client packet to a server given as host or host:port and waits up to three
 * seconds for the answer. It checks that the answer is a synchronized server reply that echoes
 * this request, then turns the four timestamps into a clock offset and a round-trip delay.
 * WriteTimestamp and ReadTimestamp convert between DateTime and the 64-bit NTP format: 32 bits of
 * seconds since 1900 and a 32-bit binary fraction, most significant byte first. Each call uses its
 * own UDP socket, which is disposed on return or throw.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using MPCommon.TimeSync.Sntp.Model;

namespace MPCommon.TimeSync.Sntp
{
    /// <summary>
    /// One SNTP (RFC 4330) request over UDP. The answer must come from a synchronized server in
    /// server mode and echo our transmit time; anything else is refused.
    /// </summary>
    public class SntpClient : ITimeSyncClient
    {
        private const int NtpPort = 123;
        private const int PacketSize = 48;
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(3);
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public async Task<TimeSyncResponseDetail> GetNetworkTimeAsync(string ntpServer)
        {
            var endPoint = IpUtils.ParseIPEndPoint(ntpServer, NtpPort);
            using var udp = new UdpClient(endPoint.AddressFamily);

            var request = new byte[PacketSize];
            // The first byte packs the leap indicator into the top two bits, the version into the
            // next three and the mode into the low three.
            request[0] = (byte)(((int)LeapIndicator.NoWarning << 6) | ((int)VersionNumber.Version4 << 3) | (int)Mode.Client);
            var originate = DateTime.UtcNow;
            // Offset 40 is the transmit timestamp field. The server copies it into the answer's
            // originate field, which the loop further down compares byte by byte.
            WriteTimestamp(request, 40, originate);

            await udp.SendAsync(request, request.Length, endPoint);
            var receive = udp.ReceiveAsync();
            if (await Task.WhenAny(receive, Task.Delay(Timeout)) != receive)
            {
                // The abandoned receive fails once the client is disposed; observing it keeps that
                // failure from being reported as an unobserved task exception.
                _ = receive.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                throw new TimeoutException($"No answer from time server {ntpServer}.");
            }
            // Taken before any parsing, so that parsing time is not counted as network delay.
            var destination = DateTime.UtcNow;
            var answer = receive.Result.Buffer;

            if (answer.Length < PacketSize)
                throw new FormatException("Time server answer is too short.");

            var detail = new TimeSyncResponseDetail
            {
                LeapIndicator = (LeapIndicator)(answer[0] >> 6),
                Mode = (Mode)(answer[0] & 0x07),
                Stratum = (Stratum)answer[1],
            };
            if (detail.Mode != Mode.Server || detail.LeapIndicator == LeapIndicator.Alarm
                || detail.Stratum < Stratum.Primary || detail.Stratum > Stratum.Secondary15)
                throw new FormatException($"Time server is not synchronized (mode {detail.Mode}, leap {detail.LeapIndicator}, stratum {(int)detail.Stratum}).");
            for (var i = 0; i < 8; i++)
            {
                if (answer[24 + i] != request[40 + i])
                    throw new FormatException("Time server answer does not belong to this request.");
            }

            // Bytes 32 and 40 hold the server's receive and transmit times. Example in ms:
            // originate 0, received 110, transmitted 112 and destination 20 give offset
            // ((110-0)+(112-20))/2 = 101 and delay (20-0)-(112-110) = 18.
            var received = ReadTimestamp(answer, 32);
            var transmitted = ReadTimestamp(answer, 40);
            detail.Offset = TimeSpan.FromTicks(((received - originate) + (transmitted - destination)).Ticks / 2);
            detail.RoundTripDelay = (destination - originate) - (transmitted - received);
            return detail;
        }

        private static void WriteTimestamp(byte[] buffer, int offset, DateTime utc)
        {
            var ticks = (utc - NtpEpoch).Ticks;
            var seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            // The sub-second ticks are scaled to a 32-bit fraction: half a second, 5,000,000
            // ticks, gives 0x80000000.
            var fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            var value = (seconds << 32) | fraction;
            // The lowest byte is written last, so the value lands in network byte order.
            for (var i = 7; i >= 0; i--)
            {
                buffer[offset + i] = (byte)value;
                value >>= 8;
            }
        }

        private static DateTime ReadTimestamp(byte[] buffer, int offset)
        {
            ulong value = 0;
            for (var i = 0; i < 8; i++)
                value = (value << 8) | buffer[offset + i];
            var seconds = value >> 32;
            var fraction = value & 0xFFFFFFFFUL;
            // The fraction fits in 32 bits, so multiplying it by ticks per second stays below 2^56
            // and cannot overflow before the shift.
            var ticks = (long)seconds * TimeSpan.TicksPerSecond + (long)(fraction * TimeSpan.TicksPerSecond >> 32);
            return NtpEpoch.AddTicks(ticks);
        }
    }
}
