/*
 * Wraps a resistance and gear target for the UI. It always builds a NativeShiftingIndicator, and
 * builds a ShiftingController only when the target supports target gears and a gear manager is
 * given. Both share one messenger, so gears the controller publishes reach the indicator. Changes
 * in resistance mode republish the current gear, and indication and control are active only in Sim
 * mode.
 */
using System;
using Caliburn.Micro;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    /// <summary>
    /// Facade that adapts a resistance+gear target (an RC) to the UI's shifting contract.
    /// Categorizes capabilities into an indicator and, when available, a controller.
    /// </summary>
    public sealed class ShiftingAdapter : IShiftingAdapter, IDisposable
    {
        private readonly IResistanceGearTarget rc;
        private readonly IEventAggregator messenger;

        public ShiftingAdapter(IResistanceGearTarget rc, IVirtualGearManager gearManager,
            IEventAggregator messenger, VirtualGear initialGear = null)
        {
            this.rc = rc ?? throw new ArgumentNullException(nameof(rc));
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));

            // Unsubscribed in Dispose; each mode change republishes the current gear.
            rc.ResistanceModeChanged += OnResistanceModeChanged;
            Indicator = new NativeShiftingIndicator(messenger);

            if (rc.SupportTargetGear && gearManager != null)
            {
                Controller = new ShiftingController(rc, gearManager, messenger, initialGear);
            }
        }

        public IShiftingIndicator Indicator { get; }

        public IShiftingController Controller { get; }

        /// <summary>
        /// Indication can come from the device's own indicator or from a local controller.
        /// </summary>
        public bool ShiftingIndicationActive => (rc.HasShiftingIndicator || Controller != null) &&
                                                rc.ResistanceMode == ResistanceMode.Sim;

        public bool ShiftingControlAvailable => Controller != null && rc.ResistanceMode == ResistanceMode.Sim;

        public void PublishState()
        {
            // The indicator's gear takes precedence; the controller's gear is used only while the
            // indicator has none.
            var gear = Indicator.CurrentGear ?? Controller?.CurrentGear;
            if (gear == null)
            {
                return;
            }

            // The previous gear is null because this is a state snapshot, not a shift.
            messenger.PublishOnBackgroundThread(new Message.ShiftingGearChangedMessage(gear, null));
        }

        public void Dispose()
        {
            rc.ResistanceModeChanged -= OnResistanceModeChanged;
            (Indicator as IDisposable)?.Dispose();
        }

        private void OnResistanceModeChanged(ResistanceMode mode)
        {
            PublishState();
        }
    }
}
