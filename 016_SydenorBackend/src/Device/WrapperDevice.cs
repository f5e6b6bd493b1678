/*
 * Base for devices made from other devices. The given list is copied into an array exposed as
 * SourceDevices. Release does nothing unless a subclass overrides it.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Device
{
    public abstract class WrapperDevice : AbstractDevice
    {
        protected WrapperDevice(List<BaseDevice> wrappedDevices, IDeviceEnvironment settings)
            : base(settings)
        {
            SourceDevices = wrappedDevices.ToArray();
        }

        public override IEnumerable<BaseDevice> SourceDevices { get; }
        
        protected internal virtual void Release()
        {
        }
    }
}
