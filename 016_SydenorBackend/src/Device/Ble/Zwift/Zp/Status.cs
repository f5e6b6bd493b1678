/*
 * Protobuf result code carried in responses. Success is 0, so comparing against zero separates
 * success from every other listed outcome, such as Busy or NotSupported.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    public enum Status
    {
        [global::Google.Protobuf.Reflection.OriginalName("SUCCESS")] Success = 0,
        [global::Google.Protobuf.Reflection.OriginalName("FAILURE")] Failure = 1,
        [global::Google.Protobuf.Reflection.OriginalName("BUSY")] Busy = 2,
        [global::Google.Protobuf.Reflection.OriginalName("INVALID_PARAM")] InvalidParam = 3,
        [global::Google.Protobuf.Reflection.OriginalName("NOT_PERMITTED")] NotPermitted = 4,
        [global::Google.Protobuf.Reflection.OriginalName("NOT_SUPPORTED")] NotSupported = 5,
        [global::Google.Protobuf.Reflection.OriginalName("INVALID_MODE")] InvalidMode = 6,
    }
}
