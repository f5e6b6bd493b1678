/*
 * Turns endpoint text into an IPEndPoint: a bracketed or single-colon form has its port split off
 * and checked, and a bare IPv6 address keeps the default port. A literal address is used as
 * written; anything else goes to a DNS lookup.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace MPCommon
{
    public static class IpUtils
    {
        /// <summary>
        /// Parses "host", "host:port", "1.2.3.4:port", "[::1]:port" or a bare IPv6 address. A host
        /// name is resolved, IPv4 first. Without a port, defaultPort is used.
        /// </summary>
        public static IPEndPoint ParseIPEndPoint(string endPoint, int defaultPort)
        {
            if (string.IsNullOrWhiteSpace(endPoint))
                throw new FormatException("Empty endpoint.");

            var host = endPoint.Trim();
            var port = defaultPort;

            if (host.StartsWith("["))
            {
                // [IPv6]:port
                var close = host.IndexOf(']');
                // A "[" without a closing "]" is rejected.
                if (close < 0) throw new FormatException($"Invalid endpoint: {endPoint}");
                // "[::1]" with nothing after the bracket keeps defaultPort; anything after it must
                // start with ":".
                if (close + 1 < host.Length)
                {
                    if (host[close + 1] != ':') throw new FormatException($"Invalid endpoint: {endPoint}");
                    port = ParsePort(host.Substring(close + 2), endPoint);
                }
                host = host.Substring(1, close - 1);
            }
            else if (host.Count(c => c == ':') == 1)
            {
                // Exactly one colon means host:port; "::1" has several, so it skips this branch
                // and parses whole with defaultPort.
                var colon = host.IndexOf(':');
                port = ParsePort(host.Substring(colon + 1), endPoint);
                host = host.Substring(0, colon);
            }

            if (IPAddress.TryParse(host, out var address))
                return new IPEndPoint(address, port);

            // Blocks on a DNS lookup and can throw the socket errors Dns raises.
            var addresses = Dns.GetHostAddresses(host);
            // An IPv4 address wins; otherwise the first of any family; an empty result throws
            // FormatException.
            var chosen = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
                         ?? addresses.FirstOrDefault()
                         ?? throw new FormatException($"Host not resolved: {endPoint}");
            return new IPEndPoint(chosen, port);
        }

        private static int ParsePort(string text, string endPoint)
        {
            // NumberStyles.None rejects signs and spaces, so "+80", " 80" and an empty port after
            // "host:" all fail, as does anything outside 0..65535.
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var port)
                || port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
                throw new FormatException($"Invalid port in endpoint: {endPoint}");
            return port;
        }
    }
}
