/*
 * Protobuf enum of opcodes that tag each message exchanged with the device. The explicit number of
 * each member is its identifier on the wire, so renumbering a member changes which messages it
 * matches. Every value lies between 0 and 255 and fits in one byte. OriginalName keeps the schema
 * spelling for text formatting.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// Message opcodes, used as message_key
    /// </summary>
    public enum Opcode
    {
        /// <summary>
        /// Get request, first field in Message so index = 1, opcode value is zero
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("GET")] Get = 0,
        /// <summary>
        /// Only DevInfoStatus through TrainerConfigStatus take consecutive values, 1 to 5. After
        /// them the numbers jump (12, 15, 24, 25, ...), so a member's position in the list says
        /// nothing about its value.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("DEV_INFO_STATUS")] DevInfoStatus = 1,
        [global::Google.Protobuf.Reflection.OriginalName("BLE_SECURITY_REQUEST")] BleSecurityRequest = 2,
        [global::Google.Protobuf.Reflection.OriginalName("TRAINER_NOTIF")] TrainerNotif = 3,
        [global::Google.Protobuf.Reflection.OriginalName("TRAINER_CONFIG_SET")] TrainerConfigSet = 4,
        [global::Google.Protobuf.Reflection.OriginalName("TRAINER_CONFIG_STATUS")] TrainerConfigStatus = 5,
        [global::Google.Protobuf.Reflection.OriginalName("DEV_INFO_SET")] DevInfoSet = 12,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_OFF")] PowerOff = 15,
        [global::Google.Protobuf.Reflection.OriginalName("RESET")] Reset = 24,
        [global::Google.Protobuf.Reflection.OriginalName("BATTERY_NOTIF")] BatteryNotif = 25,
        [global::Google.Protobuf.Reflection.OriginalName("CONTROLLER_NOTIFICATION")] ControllerNotification = 35,
        [global::Google.Protobuf.Reflection.OriginalName("LOG_DATA")] LogData = 42,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_REQUEST")] SpindownRequest = 58,
        [global::Google.Protobuf.Reflection.OriginalName("SPINDOWN_NOTIFICATION")] SpindownNotification = 59,
        /// <summary>
        /// GetResponse (60), StatusResponse (62), Set (63) and SetResponse (64) are opcodes
        /// separate from Get (0). A switch on Opcode therefore sees a request and its reply as
        /// different cases. Note that 61 is unused.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("GET_RESPONSE")] GetResponse = 60,
        [global::Google.Protobuf.Reflection.OriginalName("STATUS_RESPONSE")] StatusResponse = 62,
        [global::Google.Protobuf.Reflection.OriginalName("SET")] Set = 63,
        [global::Google.Protobuf.Reflection.OriginalName("SET_RESPONSE")] SetResponse = 64,
        [global::Google.Protobuf.Reflection.OriginalName("LOG_LEVEL_SET")] LogLevelSet = 65,
        [global::Google.Protobuf.Reflection.OriginalName("DATA_CHANGE_NOTIFICATION")] DataChangeNotification = 66,
        [global::Google.Protobuf.Reflection.OriginalName("GAME_STATE_NOTIFICATION")] GameStateNotification = 67,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_RELAY_CONFIG")] SensorRelayConfig = 68,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_RELAY_GET")] SensorRelayGet = 69,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_RELAY_RESPONSE")] SensorRelayResponse = 70,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_RELAY_NOTIFICATION")] SensorRelayNotification = 71,
        [global::Google.Protobuf.Reflection.OriginalName("HRM_DATA_NOTIFICATION")] HrmDataNotification = 72,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_CONFIG_REQUEST")] WifiConfigRequest = 73,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI_NOTIFICATION")] WifiNotification = 74,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_METER_NOTIFICATION")] PowerMeterNotification = 75,
        [global::Google.Protobuf.Reflection.OriginalName("CADENCE_SENSOR_NOTIFICATION")] CadenceSensorNotification = 76,
        [global::Google.Protobuf.Reflection.OriginalName("DEVICE_UPDATE_REQUEST")] DeviceUpdateRequest = 77,
        [global::Google.Protobuf.Reflection.OriginalName("RELAY_ZP_MESSAGE")] RelayZpMessage = 78,
        [global::Google.Protobuf.Reflection.OriginalName("RIDE_ON")] RideOn = 82,
        /// <summary>
        /// The last three members take the three highest values a byte can hold, 253, 254 and 255.
        /// Nothing can be added above VendorMessage without leaving single-byte range.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("RESERVED")] Reserved = 253,
        [global::Google.Protobuf.Reflection.OriginalName("LOST_CONTROL")] LostControl = 254,
        [global::Google.Protobuf.Reflection.OriginalName("VENDOR_MESSAGE")] VendorMessage = 255,
    }
}
