using System;

namespace Sydenor.Backend.Device.Shifting.Message
{
    using Backend.Device.Shifting.VirtualGearing;

    /// <summary>
    /// Published when the transmission changes. PreviousGear may be null, in which case the change
    /// flags are computed against an index of -1 and a ratio of zero.
    /// </summary>
    public class ShiftingGearChangedMessage
    {
        public ShiftingGearChangedMessage(VirtualGear targetGear, VirtualGear previousGear = null)
        {
            this.TargetGear = targetGear ?? throw new ArgumentNullException(nameof(targetGear));
            this.PreviousGear = previousGear;
        }

        /// <summary>
        /// Resulting gearing.
        /// </summary>
        public VirtualGear TargetGear { get; }

        /// <summary>
        /// Previous gearing. Only valid if at least one chainring is affected (see <see cref="FrontGearChanged"/>/
        /// <see cref="RearGearChanged"/>).
        /// </summary>
        public VirtualGear PreviousGear { get; }

        /// <summary>
        /// With no previous gear, any front index other than -1 counts as a change.
        /// </summary>
        public bool FrontGearChanged => this.PreviousGear != null ? this.PreviousGear.FrontIndex != this.TargetGear.FrontIndex : this.TargetGear.FrontIndex != -1;

        public bool RearGearChanged => this.PreviousGear != null ? this.PreviousGear.RearIndex != this.TargetGear.RearIndex : this.TargetGear.RearIndex != -1;

        /// <summary>
        /// Whether the combined transmission ratio changed at all.
        /// </summary>
        public bool RatioChanged => this.PreviousGear != null ? !this.PreviousGear.GearRatio.Equals(this.TargetGear.GearRatio) : this.TargetGear.GearRatio > 0;
    }
}
