/*
 * Codes naming a weight get or set operation, and the single opcode that both operations share.
 */
using JetBrains.Annotations;

namespace Sydenor.Backend.Device.Ble.StagesCycling
{
    [UsedImplicitly]
    [PublicAPI]
    public enum OperationType
    {
        GetWeight = 0x00,
        SetWeight = 0x01,
    }

    [UsedImplicitly]
    [PublicAPI]
    public enum OperationCode
    {
        GetSetWeight = 0x03,
    }
}
