/*
 * Carries a gear change and checks it against the shifting mode: Sequential gears must have no
 * front index (-1), and FronAndRear gears must have one. An incompatible target gear throws, while
 * an incompatible previous gear is logged and replaced with null, which makes both change flags
 * false. ShiftingStateMessage only holds whether shifting is active, the mode and the current
 * gear, and checks none of them.
 */
using System;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Shifting.Message
{
    public class CurrentGearChangedMessage
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        public CurrentGearChangedMessage(ShiftingType shiftingType, GearIndicator targetGear, GearIndicator previousGear)
        {
            TargetGear = targetGear ?? throw new ArgumentNullException(nameof(targetGear), "Target gear cannot be null.");
            ShiftingType = shiftingType;

            if (!IsGearCompatibleWithShiftingType(targetGear, shiftingType))
            {
                throw new ArgumentOutOfRangeException(nameof(targetGear), $"Target gear is not compatible with shifting type {shiftingType}");
            }
            
            // Example: in Sequential mode with a target of rear 3 and a previous gear of front 1,
            // rear 4, the previous gear has a front index, so it is dropped and RearGearChanged
            // reports false.
            if (previousGear != null && !IsGearCompatibleWithShiftingType(previousGear, shiftingType))
            {
                Log.Warn("CurrentGearChangedMessage: previous gear is not compatible with the shifting type, treating it as unknown [ShiftingType: {ShiftingType}, PreviousFrontGearIndex: {PreviousFrontGearIndex}, PreviousRearGearIndex: {PreviousRearGearIndex}]", shiftingType, previousGear.FrontGearIndex, previousGear.RearGearIndex);               
                //not compatible with shifting type, treating it as unknown
                previousGear = null;
            }
            
            PreviousGear = previousGear;
        }

        private static bool IsGearCompatibleWithShiftingType(GearIndicator gear, ShiftingType shiftingType)
        {
            if(ReferenceEquals(gear, null))
                return false;
            
            // Any other value, such as an integer cast to ShiftingType outside the two modes,
            // counts as incompatible, so the constructor throws for that target gear.
            return shiftingType switch
            {
                ShiftingType.Sequential => gear.FrontGearIndex == GearIndicator.InvalidGearIndex,
                ShiftingType.FronAndRear => gear.FrontGearIndex != GearIndicator.InvalidGearIndex,
                _ => false
            };
        }

        public GearIndicator TargetGear { get; }
        public GearIndicator PreviousGear { get; } //may be null if previous gear was not reported or unknown
        public ShiftingType ShiftingType { get; }

        public bool FrontGearChanged
        {
            get
            {
                if (ShiftingType != ShiftingType.FronAndRear || PreviousGear == null)
                {
                    return false;
                }
                return TargetGear.FrontGearIndex != PreviousGear.FrontGearIndex;
            }
        }
        /// <summary>
        /// Unlike FrontGearChanged, this ignores the mode, because gears in both modes carry a rear
        /// index.
        /// </summary>
        public bool RearGearChanged => PreviousGear != null && PreviousGear.RearGearIndex != TargetGear.RearGearIndex;
    }

    public class ShiftingStateMessage
    {
        public ShiftingStateMessage(bool active, ShiftingType shiftingType, GearIndicator currentGear)
        {
            Active = active;
            CurrentGear = currentGear;
            ShiftingType = shiftingType;
        }

        public bool Active { get; }
        public GearIndicator CurrentGear { get; }
        public ShiftingType ShiftingType { get; }
    }
}
