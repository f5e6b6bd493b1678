/*
 * Watches whether a device takes up a commanded gear ratio, and publishes a
 * NativeGearChangedMessage on a background thread when the device ends up on a different gear.
 * CommandDispatched records the expected gear and arms the settle timer. DeviceReported keeps the
 * latest report while the timer is pending and cancels the timer on a matching ratio. Settle,
 * which the timer is built with, publishes the last report only if one arrived and its ratio
 * differs.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Device.Ble
{
    internal sealed class GearRatioConfirmation
    {
        private readonly SettleTimer timer;

        private readonly Caliburn.Micro.IEventAggregator messenger;

        private VirtualGear expectedGear;

        private VirtualGear lastReportedGear;

        public GearRatioConfirmation(string name, System.Func<object> logContext, TimeSpan settleDelay, Caliburn.Micro.IEventAggregator messenger)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            timer = new SettleTimer(name, logContext, settleDelay, Settle);
        }

        public void CommandDispatched(double ratio)
        {
            // Sending the ratio that is already expected again does not rearm the timer or clear
            // the reports collected so far.
            if (expectedGear != null && expectedGear.HasRatio(ratio))
            {
                return;
            }

            expectedGear = VirtualGear.WithRatio(ratio);
            lastReportedGear = null;
            timer.Arm();
        }

        public void DeviceReported(VirtualGear gear)
        {
            // Reports that arrive while no timer is pending are dropped, so changes the device
            // makes on its own are not published by this class.
            if (!timer.IsPending)
            {
                return;
            }

            lastReportedGear = gear;
            if (expectedGear != null && gear.HasRatio(expectedGear.GearRatio))
            {
                expectedGear = null;
                timer.Cancel();
            }
        }

        public void Cancel()
        {
            timer.Cancel();
        }

        public void Settle()
        {
            if (expectedGear != null
                && lastReportedGear != null
                && !lastReportedGear.HasRatio(expectedGear.GearRatio))
            {
                Publish(lastReportedGear);
            }

            expectedGear = null;
        }

        private void Publish(VirtualGear gear)
        {
            messenger.PublishOnBackgroundThread(new Shifting.Message.NativeGearChangedMessage(gear));
        }
    }
}
