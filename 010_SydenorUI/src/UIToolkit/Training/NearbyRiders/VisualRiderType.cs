using System;

namespace Sydenor.UI.UIToolkit.Training.NearbyRiders
{
    /// <summary>
    /// Defines different visual types of riders that can be displayed in the nearby riders widget.
    /// </summary>
    [Flags]
    public enum VisualRiderType
    {
        /// <summary>
        /// Flags enum: a rider can carry several types at once, so test membership with a bitwise
        /// AND, never equality. None is zero, so HasFlag(None) is always true.
        /// </summary>
        None = 0,

        // Basic rider types
        Friend = 1 << 0,
        Leader = 1 << 1,
        Followed = 1 << 2,
        /// <summary>
        /// Each member takes the next single bit; a new type must use an unused power of two, such
        /// as 1 &lt;&lt; 15, or it will overlap an existing one.
        /// </summary>
        Pr = 1 << 3,
        Virtual = 1 << 4,
        SegmentUser = 1 << 5,

        // Segment challenge rider types
        SegmentQom = 1 << 6,        // Queen of Mountains
        SegmentKom = 1 << 7,        // King of Mountains
        Ghost = 1 << 8,
        SegmentChallenger = 1 << 9,

        // Additional segment types
        SegmentClimb = 1 << 10,
        SegmentSprint = 1 << 11,
        SegmentRolling = 1 << 12,
        PacePartner = 1 << 13,
        
        // Tutorial rider type for training tutorials
        TutorialRider = 1 << 14,
    }
}
