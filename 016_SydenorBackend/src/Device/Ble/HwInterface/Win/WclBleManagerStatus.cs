#if ENABLE_WINMD_SUPPORT
using BestHTTP.Extensions;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
    [UsedImplicitly]
    internal enum WclBleManagerStatus
    {
        [UsedImplicitly] HardwareNotFound,
        [UsedImplicitly] UnsupportedRadio,
        [UsedImplicitly] RadioOff,
        [UsedImplicitly] RadioOn,
        [UsedImplicitly] Unknown
    }
}
#endif
