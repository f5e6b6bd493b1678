/*
 * Protobuf enum for the rider's gender. Unknown is 0, so a message that leaves the field unset
 * decodes as Unknown.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    /// <summary>
    /// T033 Device Info Set
    /// </summary>
    public enum Gender
    {
        [global::Google.Protobuf.Reflection.OriginalName("GENDER_UNKNOWN")] Unknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("GENDER_FEMALE")] Female = 1,
        [global::Google.Protobuf.Reflection.OriginalName("GENDER_MALE")] Male = 2,
    }
}
