/*
 * Message published by DeviceAdapter's State setter when an adapter's state changes, carrying the
 * interface and its new state; both values are fixed at construction.
 */
namespace Sydenor.Backend.Device
{
    public class DeviceAdapterStateChangedMessage
    {
        public ConnectionInterface ConnectionInterface { get; }
        public DeviceAdapterState State { get; }

        public DeviceAdapterStateChangedMessage(ConnectionInterface connectionInterface, DeviceAdapterState state)
        {
            ConnectionInterface = connectionInterface;
            State = state;
        }
    }
}
