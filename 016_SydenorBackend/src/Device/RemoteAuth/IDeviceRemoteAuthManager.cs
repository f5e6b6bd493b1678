using System;

namespace Sydenor.Backend.Device.RemoteAuth
{
    /// <summary>
    /// Relays the auth challenges of devices to the backend while it lives.
    /// </summary>
    public interface IDeviceRemoteAuthManager : IDisposable
    {
    }
}
