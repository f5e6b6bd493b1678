/*
 * Protobuf enum naming the link a device reports it is attached through.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T008 Dev Info Status
    /// </summary>
    public enum InterfaceType
    {
        /// <summary>
        /// Numbering starts at 1, so a field left at the C# default of 0 matches no named member.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("INTERFACE_BLE")] InterfaceBle = 1,
        [global::Google.Protobuf.Reflection.OriginalName("INTERFACE_ANT")] InterfaceAnt = 2,
        [global::Google.Protobuf.Reflection.OriginalName("INTERFACE_USB")] InterfaceUsb = 3,
        [global::Google.Protobuf.Reflection.OriginalName("INTERFACE_ETH")] InterfaceEth = 4,
        [global::Google.Protobuf.Reflection.OriginalName("INTERFACE_WIFI")] InterfaceWifi = 5,
    }
}
