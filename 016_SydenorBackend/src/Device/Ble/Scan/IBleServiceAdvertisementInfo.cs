/*
 * Read-only view of an advertisement that carries service data: the advertised service UUIDs, the
 * advertised name, raw manufacturer bytes, and per-service data bytes keyed by service UUID.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Scan;

namespace Sydenor.Backend.Device.Ble.Scan
{
    /// <summary>
    /// Advertisement contains "Services" data (BleServiceAdvertisementInfo).
    /// </summary>
    [PublicAPI]
    public interface IBleServiceAdvertisementInfo : IAdvertisementInfo
    {
        IReadOnlyList<Guid> Services { get; }
        string                AdvName     { get; }
        byte[]                ManufactureData { get; }
        IReadOnlyDictionary<Guid, byte[]> ServiceData   { get; }
    }
}
