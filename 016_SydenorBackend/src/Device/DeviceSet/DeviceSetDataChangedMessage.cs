using Sydenor.Backend.DeviceSet;

namespace Sydenor.Backend.Device.DeviceSet
{
    /// <summary>
    /// Message for data changed event.
    /// </summary>
    public class DeviceSetDataChangedMessage
    {
        public DeviceSetDataChangedMessage(DeviceSetData data)
        {
            Data = data;
        }

        public DeviceSetData Data { get; }
    }
}
