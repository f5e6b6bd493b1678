/*
 * Lists the kinds of device as protobuf enum values. Each OriginalName attribute holds the schema
 * name that Google.Protobuf uses when it writes or reads a value as text such as JSON, while the
 * numeric value is what travels in binary messages. Undefined is 0, the value an unset field
 * decodes to.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    public enum DeviceType
    {
        [global::Google.Protobuf.Reflection.OriginalName("UNDEFINED")] Undefined = 0,
        [global::Google.Protobuf.Reflection.OriginalName("CYCLING_TURBO_TRAINER")] CyclingTurboTrainer = 1,
        [global::Google.Protobuf.Reflection.OriginalName("USER_INPUT_DEVICE")] UserInputDevice = 2,
        [global::Google.Protobuf.Reflection.OriginalName("TREADMILL")] Treadmill = 3,
        [global::Google.Protobuf.Reflection.OriginalName("SENSOR_RELAY")] SensorRelay = 4,
        [global::Google.Protobuf.Reflection.OriginalName("HEART_RATE_MONITOR")] HeartRateMonitor = 5,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_METER")] PowerMeter = 6,
        [global::Google.Protobuf.Reflection.OriginalName("CADENCE_SENSOR")] CadenceSensor = 7,
        [global::Google.Protobuf.Reflection.OriginalName("WIFI")] Wifi = 8,
    }
}
