/*
 * Turns a reported virtual gear into the front and rear indices to display, with -1 meaning that
 * position has no value. Resolve tests the report's shape in a fixed order: no gear, ratio-only
 * (rear is -1), rear-only (front is -1), native drivetrain position (ratio not positive), and
 * otherwise a full front/rear pair with a ratio. Ratio-only and full reports get a sequential
 * index from the virtual gear manager. When the shift input resolver prefers sequential style, the
 * front is dropped and that index is shown as the rear.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;

namespace Sydenor.UI.UIToolkit.Training.Shifting
{
    public class DisplayGearResolver : IDisplayGearResolver
    {
        private readonly IVirtualGearManager virtualGearManager;
        private readonly IShiftInputResolver shiftInputResolver;

        public DisplayGearResolver(IVirtualGearManager virtualGearManager, IShiftInputResolver shiftInputResolver)
        {
            this.virtualGearManager = virtualGearManager;
            this.shiftInputResolver = shiftInputResolver;
        }

        public (int front, int rear) Resolve(VirtualGear gear)
        {
            if (gear == null)
            {
                return (-1, -1);
            }

            // The order of checks matters: a gear with both indices at -1 counts as ratio-only,
            // not rear-only.
            if (IsRatioOnlyReport(gear))
            {
                return ResolveFromRatio(gear);
            }

            if (IsRearOnlyReport(gear))
            {
                // Rear-only reports are returned unchanged, and the preferred shift style is not
                // applied.
                return (-1, gear.RearIndex);
            }

            // Reached only when both indices are set; a non-positive ratio means the indices are
            // shown as reported, ignoring the preferred style.
            if (IsNativeDrivetrainPosition(gear))
            {
                return (gear.FrontIndex, gear.RearIndex);
            }

            return ResolveFromFrontRear(gear);
        }

        private static bool IsRatioOnlyReport(VirtualGear gear)
        {
            return gear.RearIndex == -1;
        }

        private static bool IsRearOnlyReport(VirtualGear gear)
        {
            return gear.FrontIndex == -1;
        }

        private static bool IsNativeDrivetrainPosition(VirtualGear gear)
        {
            return gear.GearRatio <= 0.0;
        }

        private (int front, int rear) ResolveFromRatio(VirtualGear gear)
        {
            // A ratio-only report without a positive ratio has nothing to resolve, so both
            // positions are empty.
            if (gear.GearRatio <= 0.0)
            {
                return (-1, -1);
            }

            var idx = virtualGearManager.RatioToSequentialIndex(gear.GearRatio);
            var (front, rear) = virtualGearManager.ToFrontRear(idx);
            return CollapseFrontIfSequentialStyle(front, rear, idx);
        }

        private (int front, int rear) ResolveFromFrontRear(VirtualGear gear)
        {
            var sequentialIndex = virtualGearManager.ToSequentialIndex(gear.FrontIndex, gear.RearIndex);
            return CollapseFrontIfSequentialStyle(gear.FrontIndex, gear.RearIndex, sequentialIndex);
        }

        /// <summary>
        /// Example: with sequential style, front 1, rear 5 and sequential index 12 give (-1, 12);
        /// any other style gives (1, 5).
        /// </summary>
        private (int front, int rear) CollapseFrontIfSequentialStyle(int front, int rear, int sequentialIndex)
        {
            if (shiftInputResolver.PreferredStyle == ShiftStyle.Sequential)
            {
                return (-1, sequentialIndex);
            }

            return (front, rear);
        }
    }
}
