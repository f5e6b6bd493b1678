/*
 * Empty marker message, published by PubSubDeviceStorageErrorReporter when it sees an
 * out-of-storage exception.
 */
namespace Sydenor.Backend.Storage
{
    public class DeviceStorageFullMessage
    {
    }
}
