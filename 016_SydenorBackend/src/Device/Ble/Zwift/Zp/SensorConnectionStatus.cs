/*
 * Protobuf enum of a relayed sensor's connection state, from discovered through pairing to
 * connected.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T053 SensorConnectectStatus
    /// </summary>
    public enum SensorConnectionStatus
    {
        /// <summary>
        /// No member is 0, so a default-initialised field of this type names no state.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_STATUS_DISCOVERED")] SensorStatusDiscovered = 1,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_STATUS_DISCONNECTED")] SensorStatusDisconnected = 2,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_STATUS_PAIRING")] SensorStatusPairing = 3,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_STATUS_CONNECTED")] SensorStatusConnected = 4,
    }
}
