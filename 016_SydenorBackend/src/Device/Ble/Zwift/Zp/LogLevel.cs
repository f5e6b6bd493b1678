/*
 * Protobuf enum of log verbosity. Values rise from Off at 0 to Trace at 5, so a numeric test such
 * as level >= Warning selects Warning, Info, Debug and Trace.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T065 Log Level Set
    /// </summary>
    public enum LogLevel
    {
        [global::Google.Protobuf.Reflection.OriginalName("LOGLEVEL_OFF")] Off = 0,
        [global::Google.Protobuf.Reflection.OriginalName("LOGLEVEL_ERROR")] Error = 1,
        [global::Google.Protobuf.Reflection.OriginalName("LOGLEVEL_WARNING")] Warning = 2,
        [global::Google.Protobuf.Reflection.OriginalName("LOGLEVEL_INFO")] Info = 3,
        [global::Google.Protobuf.Reflection.OriginalName("LOGLEVEL_DEBUG")] Debug = 4,
        [global::Google.Protobuf.Reflection.OriginalName("LOGLEVEL_TRACE")] Trace = 5,
    }
}
