using System.Net;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// A resolved service: its info with the address and port to reach it. Equal when info (TXT
    /// record included), address and port are equal.
    /// </summary>
    public class NetService : INetService
    {
        public NetService(INetServiceInfo info, IPAddress ipAddress, int port)
        {
            Info = info;
            IpAddress = ipAddress;
            Port = port;
        }

        public INetServiceInfo Info { get; }

        public int Port { get; }

        public IPAddress IpAddress { get; }

        public bool Equals(INetService other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return Equals(Info, other.Info) && Equals(IpAddress, other.IpAddress) && Port == other.Port;
        }

        public override bool Equals(object obj) => obj is INetService other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Info?.GetHashCode() ?? 0) * 397 ^ (IpAddress?.GetHashCode() ?? 0)) * 397 ^ Port;
            }
        }

        public override string ToString() => $"{Info} at {IpAddress}:{Port}";
    }
}
