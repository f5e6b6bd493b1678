/*
 * Immutable pair of a server protocol version, which may be null, and an implicit-handshake flag,
 * read by ZwiftProtocolContextDataCollector.WithDevice.
 */
using System;

namespace Sydenor.Backend.Device.Analytics
{
    public readonly struct ZwiftProtocolInfo
    {
        public ZwiftProtocolInfo(Version serverProtocolVersion, bool implicitHandshake)
        {
            ServerProtocolVersion = serverProtocolVersion;
            ImplicitHandshake = implicitHandshake;
        }

        public Version ServerProtocolVersion { get; }
        public bool ImplicitHandshake { get; }
    }
}
