/*
 * Protobuf enum of spindown progress and outcome codes, numbered 0 to 10.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T030 SpindownNotification
    /// </summary>
    public enum SpindownStatus
    {
        /// <summary>
        /// SpindownIdle is 0, the value an unset status field decodes to.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_IDLE")] SpindownIdle = 0,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_REQUESTED")] SpindownRequested = 1,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_SUCCESS")] SpindownSuccess = 2,
        /// <summary>
        /// SpindownStopPedalling (4) sits between SpindownError (3) and the other error codes (5 to
        /// 10). A range test such as status &gt;= SpindownError therefore also matches
        /// StopPedalling.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR")] SpindownError = 3,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_STOP_PEDALLING")] SpindownStopPedalling = 4,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR_TIMEOUT")] SpindownErrorTimeout = 5,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR_TOSHORT")] SpindownErrorToshort = 6,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR_TOSLOW")] SpindownErrorToslow = 7,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR_TOFAST")] SpindownErrorTofast = 8,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR_SAMPLEERROR")] SpindownErrorSampleerror = 9,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_ERROR_ABORT")] SpindownErrorAbort = 10,
    }
}
