/*
 * Parses a WFTNP peripheral address of the form host:port into an IP address and a port. It throws
 * FormatException for an empty, malformed or out-of-range address.
 */
using System;
using System.Globalization;
using System.Net;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp
{
    public class WftnpBlePeripheralInfo : BlePeripheralInfo
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public IPAddress IpAddress { get; }
        public int Port { get; }

        /// <summary>
        /// The base constructor receives the raw address before any check runs.
        /// </summary>
        public WftnpBlePeripheralInfo(string address, string name) : base(address, name)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                Log.Warn("[{DeviceName}] Constructor failed: Address is null or empty", name);
                throw new FormatException("Address cannot be empty");
            }

            if (!TryParsing(address, out var ip, out var port))
            {
                Log.Warn("[{DeviceName}] Invalid WFTNP address format received: {Address}", name, address);
                throw new FormatException("Invalid address format: " + address);
            }

            if (port < 0 || port > 65535)
            {
                Log.Warn("[{DeviceName}] WFTNP Port out of range: {Port}", name, port);
                throw new FormatException("Port out of range");
            }

            IpAddress = ip;
            Port = port;

            Log.Info("[{DeviceName}] WFTNP Peripheral Info created: {IP}:{Port}", name, IpAddress, Port);
        }

        private static bool TryParsing(string address, out IPAddress ip, out int port)
        {
            ip = null;
            port = -1;

            // The last colon is used so that IPv6 colons stay in the host part: [fe80::1]:8080
            // splits into [fe80::1] and 8080, and the brackets are then removed.
            int lastColon = address.LastIndexOf(':');

            // no : or only : character
            if (lastColon <= 0 || lastColon == address.Length - 1)
            {
                return false;
            }

            string ipPart = address.Substring(0, lastColon);
            string portPart = address.Substring(lastColon + 1);

            // reject whitespace around the port part
            if (portPart.Length != portPart.Trim().Length)
                return false;

            // remove [] from IPV6
            if (ipPart.StartsWith('[') && ipPart.EndsWith(']'))
                ipPart = ipPart[1..^1];

            // Accepts IPv4 or IPv6 text only; a host name fails here because no lookup is done.
            if (!IPAddress.TryParse(ipPart, out ip))
                return false;

            // NumberStyles.None allows digits only, with no sign, whitespace or separators.
            if (!int.TryParse(portPart, NumberStyles.None, null, out port))
                return false;

            return true;
        }
    }
}
