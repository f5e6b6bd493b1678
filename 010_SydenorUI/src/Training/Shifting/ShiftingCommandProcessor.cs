using System;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Shifting;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.DeviceSet;
using Sydenor.UI.Sys.AppCommand;

namespace Sydenor.UI.Training.Shifting
{
    public class ShiftingCommandProcessor : AppCommandProcessorBase<ShiftingStateCommand>, IHandle<ShiftingGearChangedMessage>
    {
        readonly DeviceSetManager deviceSetManager;
        readonly IEventAggregator messenger;

        public ShiftingCommandProcessor(DeviceSetManager deviceSetManager, IEventAggregator messenger)
        {
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            this.messenger.Subscribe(this);
        }

        public override void Process(ShiftingStateCommand command)
        {
            var deviceSet = this.deviceSetManager.BikeDeviceSet;

            // Without a resistance controller no state message is published at all.
            if (deviceSet?.ResistanceController == null)
            {
                return;
            }

            var shiftingAdapter = deviceSet.ShiftingAdapter;

            // Published on a background thread, so subscribers must not assume the Unity main
            // thread.
            this.messenger.PublishOnBackgroundThread(CreateStateMessage(shiftingAdapter));
        }

        /// <summary>
        /// The device side reports a gear (a shift, or the state at the trainer's change of mode)
        /// as ShiftingGearChangedMessage; the ride screen and its widget take it as the state
        /// message.
        /// </summary>
        public void Handle(ShiftingGearChangedMessage message) => Process(new ShiftingStateCommand());

        /// <summary>
        /// A null adapter still yields a message: indication off, default shifting type and no gear
        /// indicator.
        /// </summary>
        internal static ShiftingStateMessage CreateStateMessage([CanBeNull] IShiftingAdapter shiftingAdapter)
        {
            // The indicator reports a virtual gear: a gear without a front index is sequential.
            var gear = shiftingAdapter?.Indicator?.CurrentGear ?? shiftingAdapter?.Controller?.CurrentGear;
            var sequential = gear?.FrontIndex == VirtualGear.InvalidFrontIndex;
            return new ShiftingStateMessage(shiftingAdapter?.ShiftingIndicationActive ?? false,
                gear == null ? default : sequential ? ShiftingType.Sequential : ShiftingType.FronAndRear,
                gear == null || gear.RearIndex < 0 ? null : sequential ? new GearIndicator(gear.RearIndex) : new GearIndicator(gear.FrontIndex, gear.RearIndex));
        }
    }
}
