/*
 * Each value occupies its own bit, so flags combine with OR; for example, CompVersion | ArVersion
 * is 4 | 8 = 12.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
    public enum VersionCheckFlag
    {
        None = 0,
        CompProtocolVersion = 1 << 0,
        ArProtocolVersion = 1 << 1,
        CompVersion = 1 << 2,
        ArVersion = 1 << 3
    }
}
