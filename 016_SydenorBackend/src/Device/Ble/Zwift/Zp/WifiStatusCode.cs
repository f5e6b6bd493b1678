/*
 * Protobuf enum of Wi-Fi connection states, running from disabled through scanning and connecting
 * to connected, plus an error state.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T054 Wifi Status Code
    /// </summary>
    public enum WifiStatusCode
    {
        /// <summary>
        /// Disabled is 0, so a message with the status left unset reads as disabled.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_DISABLED")] WifiStatusDisabled = 0,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_NOT_PROVISIONED")] WifiStatusNotProvisioned = 1,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_SCANNING")] WifiStatusScanning = 2,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_DISCONNECTED")] WifiStatusDisconnected = 3,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_CONNECTING")] WifiStatusConnecting = 4,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_CONNECTED")] WifiStatusConnected = 5,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_STATUS_ERROR")] WifiStatusError = 6,
    }
}
