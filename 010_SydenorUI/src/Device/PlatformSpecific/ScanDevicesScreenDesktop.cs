/*
 * Desktop variant of the device-scanning screen: it adds the support buttons, pins the help button
 * 40 pixels from the left and bottom, and supplies the desktop selected-device view.
 */
using PeldaRia.UI;

namespace Sydenor.UI.Device.PlatformSpecific
{
    public class ScanDevicesScreenDesktop : ScanDevicesScreenBase
    {
        
        protected override void Initialize()
        {
            base.Initialize();
    
            this.CreateSupportButtons();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            this.helpButton.Left = 40;
            this.helpButton.Bottom = this.Height - 40;
        }
        
        public override SelectedDeviceViewBase CreateSelectedDeviceView()
        {
            return UIView.Create<SelectedDeviceViewDesktop>(base.transform, null);
        }
    }
}
