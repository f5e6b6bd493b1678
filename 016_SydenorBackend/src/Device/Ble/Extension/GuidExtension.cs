namespace Sydenor.Backend.Device.Ble.Extension
{
    public static class GuidExtension
    {
    }
}
