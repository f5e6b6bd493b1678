/*
 * Desktop variant of the cycling pairing screen. It uses desktop source views and adds the help
 * button, placed at the left inset and vertically centered on the save button.
 */
using Caliburn.Micro;
using PeldaRia.Analytics;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Navigation;
using PeldaRia.UI;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Device.Cycling.PlatformSpecific
{
    public class CyclingPairedDevicesScreenDesktop : CyclingPairedDevicesScreenBase
    {
        protected override DeviceSourceViewBase CreateDeviceSourceView() => Create<DeviceSourceViewDesktop>(transform);

        protected override void Initialize()
        {
            base.Initialize();

            // Runs after base.Initialize so that helpButton is set before navigation and layout
            // read it.
            CreateSupportButtons();
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            helpButton.Left = Inset;
            helpButton.CenterY = saveAndCloseButton.CenterY;
        }
    }
}
