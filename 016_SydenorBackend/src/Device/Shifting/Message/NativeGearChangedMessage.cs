namespace Sydenor.Backend.Device.Shifting.Message
{
    using Backend.Device.Shifting.VirtualGearing;

    /// <summary>
    /// Represents a message indicating that a transmission has not been changed by user but
    /// exactly confirmed or requested by a native device. If a target gear is mandated by a device - no
    /// shifting prevention takes place.
    /// </summary>
    public class NativeGearChangedMessage
    {
        /// <summary>
        /// A null gearCount means the device did not report its gear-set size.
        /// </summary>
        public NativeGearChangedMessage(VirtualGear targetGear, int? gearCount = null)
        {
            this.TargetGear = targetGear;
            this.GearCount = gearCount;
        }

        /// <summary>
        /// Resulting gearing.
        /// </summary>
        public VirtualGear TargetGear { get; }

        /// <summary>
        /// The device's gear-set size, when the device reported it. Null otherwise.
        /// </summary>
        public int? GearCount { get; }
    }
}
