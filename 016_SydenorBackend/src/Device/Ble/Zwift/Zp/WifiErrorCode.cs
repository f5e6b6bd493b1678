/*
 * Protobuf enum of error codes reported for a device's Wi-Fi subsystem, numbered 0 to 11 without
 * gaps.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T052 Wifi Error Code
    /// </summary>
    public enum WifiErrorCode
    {
        /// <summary>
        /// Zero is WifiErrorUnknown, so a reply with the field unset cannot be told apart from an
        /// explicitly unknown error.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_UNKNOWN")] WifiErrorUnknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_NO_MEMORY")] WifiErrorNoMemory = 1,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_INVALID_PARAMETERS")] WifiErrorInvalidParameters = 2,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_INVALID_STATE")] WifiErrorInvalidState = 3,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_NOT_FOUND")] WifiErrorNotFound = 4,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_NOT_SUPPORTED")] WifiErrorNotSupported = 5,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_NOT_ALLOWED")] WifiErrorNotAllowed = 6,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_NOT_INITIALISED")] WifiErrorNotInitialised = 7,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_NOT_STARTED")] WifiErrorNotStarted = 8,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_TIMEOUT")] WifiErrorTimeout = 9,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_MODE")] WifiErrorMode = 10,
        /// <summary>
        /// SsidInvalid is the highest value, 11. A larger number has no named member and shows in
        /// C# as a bare integer, for example in ToString.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_ERROR_SSID_INVALID")] WifiErrorSsidInvalid = 11,
    }
}
