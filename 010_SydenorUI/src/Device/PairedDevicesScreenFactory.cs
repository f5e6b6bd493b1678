/*
 * Builds the paired-devices screen as a cycling screen created with false, then sets its
 * first-ride flag and optional save callback before returning it.
 */
using System;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Device.Cycling;

namespace Sydenor.UI.Device
{
    public static class PairedDevicesScreenFactory
    {
        public static BaseScreen CreateScreen(Action onSaveAction = null, bool firstRide = false)
        {
            var screen = CyclingPairedDevicesScreenBase.CreateScreen(false);
            screen.SetFirstRide(firstRide);
            screen.SetOnSaveAction(onSaveAction);
            return screen;
        }
    }
}
