/*
 * Tracks the virtual gear a trainer reports through NativeGearChangedMessage and republishes it as
 * a ShiftingGearChangedMessage that carries both the new and the previous gear. Handle records the
 * reported gear count first. It then either resends an unchanged gear when only the count moved,
 * or stores the new gear and publishes it. ShiftingController publishes the same message type, so
 * on a shared aggregator its gear changes also reach this class.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device.Shifting.Message;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    /// <summary>
    /// Pure pass-through <see cref="IShiftingIndicator" /> for trainers that stream the virtual gear back on a message.
    /// No activation logic: the adapter owns it.
    /// </summary>
    public sealed class NativeShiftingIndicator : EventAggregatorSubscriber, IShiftingIndicator,
        IHandle<NativeGearChangedMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        public NativeShiftingIndicator(IEventAggregator messenger) : base(messenger, true)
        {
        }

        public VirtualGear CurrentGear { get; private set; }

        public int? DeviceGearCount { get; private set; }

        public void Handle(NativeGearChangedMessage message)
        {
            if (message == null)
            {
                Log.Warn("NativeShiftingIndicator: received null NativeGearChangedMessage, ignoring.");
                return;
            }

            // The count comparison must happen before DeviceGearCount is overwritten, or a count
            // change would never be seen.
            var gearCountChanged = DeviceGearCount != message.GearCount;
            DeviceGearCount = message.GearCount;

            // VirtualGear's == compares front, rear and ratio, so an equal but separate instance
            // counts as unchanged; null against null is also equal.
            if (message.TargetGear == CurrentGear)
            {
                // An unchanged gear is republished only when the gear count moved, and it goes out
                // as its own previous gear.
                if (gearCountChanged && CurrentGear != null)
                {
                    PublishGearChanged(CurrentGear, CurrentGear);
                }
                else
                {
                    Log.Debug("NativeShiftingIndicator: target gear already current, skipping resend.");
                }

                return;
            }

            // The previous gear is captured before the overwrite so the message can carry both
            // values.
            var previous = CurrentGear;
            CurrentGear = message.TargetGear;
            PublishGearChanged(message.TargetGear, previous);
        }

        private void PublishGearChanged(VirtualGear target, VirtualGear previous)
        {
            // Publish failures are logged and swallowed, so Handle never throws back into the
            // aggregator.
            try
            {
                messenger.PublishOnBackgroundThread(new ShiftingGearChangedMessage(target, previous));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "NativeShiftingIndicator::PublishGearChanged error: {Message}", ex.Message);
            }
        }
    }
}
