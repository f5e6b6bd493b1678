using System.Linq;
using System.Net.NetworkInformation;
using Sydenor.Backend.PlatformSpecific.DeviceId;
using UnityEngine;

namespace Sydenor.Backend.PlatformSpecific
{
    /// <summary>
    /// Derives the device id from the hardware address of the first network interface that has
    /// one (see DeviceIdUtils); without one it falls back to the engine's device id.
    /// </summary>
    public class MacAddressDeviceIdProvider : IDeviceIdProvider
    {
        public string GetDeviceId()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress())
                .FirstOrDefault(a => a != null && a.GetAddressBytes().Length > 0);

            return address != null ? DeviceIdUtils.GetDeviceId(address) : SystemInfo.deviceUniqueIdentifier;
        }
    }
}
