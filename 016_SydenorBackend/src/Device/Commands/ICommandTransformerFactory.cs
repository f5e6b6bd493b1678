/*
 * Chooses a command transformer based on a device's info.
 */
namespace Sydenor.Backend.Device.Commands
{
    public interface ICommandTransformerFactory
    {
        ICommandTransformer GetTransformer(DeviceInfo deviceInfo);
    }
}
