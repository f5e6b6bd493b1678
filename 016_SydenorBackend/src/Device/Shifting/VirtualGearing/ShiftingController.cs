/*
 * Keeps the current virtual gear as a front and rear index into the manager's gear set, and moves
 * it on ShiftAction requests, either along the sequential order or one step on one side. Every
 * move ends in Apply. Apply updates the indexes, publishes a NativeGearChangedMessage and, when
 * AutoSendCurrentGearToDevice is set, sends the ratio to the device, rolling back if the device
 * refuses. Shifts happen only in Sim resistance mode with at least one gear. The constructor picks
 * the starting gear.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting.Message;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    /// <inheritdoc />
    public sealed class ShiftingController : IShiftingController
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IResistanceGearTarget target;
        private readonly IVirtualGearManager virtualGearManager;
        private readonly IEventAggregator messenger;
        private readonly IGearSet gearSet;

        public ShiftingController(IResistanceGearTarget target, IVirtualGearManager virtualGearManager,
            IEventAggregator messenger = null, VirtualGear initialGear = null)
        {
            this.target = target ?? throw new ArgumentNullException(nameof(target));
            this.virtualGearManager = virtualGearManager ?? throw new ArgumentNullException(nameof(virtualGearManager));
            this.messenger = messenger;
            gearSet = virtualGearManager.GetGearSet();
            // Must run after gearSet is assigned, because InitialPosition reads its defaults.
            InitGear(initialGear);
        }

        public VirtualGear CurrentGear { get; private set; }

        /// <inheritdoc />
        public int FrontIndex { get; private set; }

        /// <inheritdoc />
        public int RearIndex { get; private set; }

        /// <inheritdoc />
        public int SequentialIndex => virtualGearManager.ToSequentialIndex(FrontIndex, RearIndex);

        /// <summary>
        /// When false, gear changes stay local until SendCurrentGearToDevice is called.
        /// </summary>
        public bool AutoSendCurrentGearToDevice { get; set; }

        private bool ShiftingActive => GearsCount > 0 && target.ResistanceMode == ResistanceMode.Sim;

        public int GearsCount => virtualGearManager.GearsCount;

        /// <inheritdoc />
        public bool SetSequentialIndex(int index)
        {
            if (!ShiftingActive)
            {
                return false;
            }

            // The range is checked before conversion; conversion errors are logged and reported as
            // false.
            if (index < 0 || index >= virtualGearManager.GearsCount)
            {
                Log.Warn("Invalid gear index: {Index}. Index must be in range [0 {MaxIndex}]", index, GearsCount - 1);
                return false;
            }

            try
            {
                var (frontIndex, rearIndex) = virtualGearManager.ToFrontRear(index);
                return ApplyCombination(frontIndex, rearIndex);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to set gear index {Index}", index);
                return false;
            }
        }

        public bool SendCurrentGearToDevice()
        {
            if (CurrentGear == null || !ShiftingActive)
            {
                return false;
            }

            // Only the ratio is sent to the device; the indexes stay local.
            var parameter = new TargetGearParameter(CurrentGear.GearRatio);
            return target.SetTargetGear(parameter);
        }

        /// <inheritdoc />
        public bool ApplyShift(ShiftAction action)
        {
            switch (action)
            {
                // With GearSet ordering (front ascending, rear descending), a higher index on
                // either side means a larger ratio; for fronts 34 and rears 28 to 11, rear index 0
                // gives about 1.21 and the last gives about 3.09.
                case ShiftAction.GearHarder:
                    return ShiftSequential(step: 1);
                case ShiftAction.GearEasier:
                    return ShiftSequential(step: -1);
                case ShiftAction.RearHarder:
                    return ShiftRear(step: 1);
                case ShiftAction.RearEasier:
                    return ShiftRear(step: -1);
                case ShiftAction.FrontHarder:
                    return ShiftFront(step: 1);
                case ShiftAction.FrontEasier:
                    return ShiftFront(step: -1);
                case ShiftAction.ToggleFront:
                    return ToggleFront();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Moves along the sequential gear order.
        /// </summary>
        private bool ShiftSequential(int step)
        {
            if (!ShiftingActive || CurrentGear == null) return false;

            try
            {
                var index = virtualGearManager.ToSequentialIndex(FrontIndex, RearIndex) + step;
                // At either end of the sequence the call returns false and the gear stays as it
                // is.
                if (index < 0 || index >= virtualGearManager.GearsCount)
                {
                    return false;
                }

                return SetSequentialIndex(index);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to shift sequentially by {Step}", step);
                return false;
            }
        }

        /// <summary>
        /// Moves across the rear gears of the current front gear.
        /// </summary>
        private bool ShiftRear(int step)
        {
            if (!ShiftingActive || CurrentGear == null) return false;

            var rearIndex = RearIndex + step;
            // Rear steps do not wrap around at the ends.
            if (rearIndex < 0 || rearIndex >= gearSet.RearCount)
            {
                return false;
            }

            return ApplyCombination(FrontIndex, rearIndex);
        }

        /// <summary>
        /// Moves across the front gears, keeping the current rear gear.
        /// </summary>
        private bool ShiftFront(int step)
        {
            if (!ShiftingActive || CurrentGear == null) return false;

            var frontIndex = FrontIndex + step;
            if (frontIndex < 0 || frontIndex >= gearSet.FrontCount)
            {
                return false;
            }

            return ApplyCombination(frontIndex, RearIndex);
        }

        private bool ToggleFront()
        {
            if (!ShiftingActive || CurrentGear == null) return false;

            // Cycles through the fronts: 0, 1, 2, 0 with three; with one front the result equals
            // FrontIndex and nothing changes.
            var toggled = (FrontIndex + 1) % gearSet.FrontCount;
            return toggled != FrontIndex && ApplyCombination(toggled, RearIndex);
        }

        private bool ApplyCombination(int front, int rear)
        {
            var ratio = gearSet.RatioAt(front, rear);
            return Apply(front, rear, ratio);
        }

        private bool Apply(int front, int rear, double ratio)
        {
            // The previous state is kept so a rejected device command can restore it.
            var previousGear = CurrentGear;
            // remember so a rejected command can roll back
            var previousFront = FrontIndex;
            var previousRear = RearIndex;
            CurrentGear = VirtualGear.WithIndexes(rearIndex: rear, frontIndex: front, gearRatio: ratio);
            FrontIndex = front;
            RearIndex = rear;
            // Published before the device send, so a rejection publishes twice: first the new
            // gear, then the old one.
            PublishGearChanged(CurrentGear);

            if (AutoSendCurrentGearToDevice && !SendCurrentGearToDevice())
            {
                CurrentGear = previousGear;
                FrontIndex = previousFront;
                RearIndex = previousRear;
                PublishGearChanged(previousGear);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Controller has no device feedback, so it publishes the gear itself so the UI updates.
        /// </summary>
        private void PublishGearChanged(VirtualGear targetGear)
        {
            if (targetGear == null)
            {
                return;
            }

            // A null messenger skips publishing; the previous gear is left null.
            messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(targetGear, null));
        }

        private void InitGear(VirtualGear initialGear)
        {
            // With no gears, CurrentGear stays null and every shift is refused.
            if (GearsCount == 0)
            {
                Log.Warn("No gears available");
                return;
            }

            var (frontIndex, rearIndex) = InitialPosition(initialGear);
            FrontIndex = frontIndex;
            RearIndex = rearIndex;
            var ratio = virtualGearManager.GetGearSet().RatioAt(FrontIndex, RearIndex);
            CurrentGear = VirtualGear.WithIndexes(rearIndex: RearIndex, frontIndex: FrontIndex, gearRatio: ratio);
        }

        private (int front, int rear) InitialPosition(VirtualGear initialGear)
        {
            // A missing or non-positive ratio falls back to the gear set defaults.
            if (initialGear == null || initialGear.GearRatio <= 0)
            {
                return (gearSet.DefaultFrontIndex, gearSet.DefaultRearIndex);
            }

            // Only the ratio is used; any indexes stored in initialGear are ignored.
            return virtualGearManager.ToFrontRear(virtualGearManager.RatioToSequentialIndex(initialGear.GearRatio));
        }
    }
}
