/*
 * One operation that resets every remote-control binding in a single call.
 */
namespace Sydenor.Backend.Device.RemoteControl
{
    public interface IRemoteControlBindingsResetter
    {
        void ResetAllBindings();
    }
}
