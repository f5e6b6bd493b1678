/*
 * Mobile variant of the device-scanning screen, with tighter bottom margins and a hardware-info
 * dialog. CreateSelectedDeviceView builds both the selected-device view and a hidden HwInfoDialog,
 * and it wires the view's info action to bring that dialog to the front. InfoView forwards to that
 * dialog, so it may only be set after that call.
 */
using PeldaRia.UI;

namespace Sydenor.UI.Device.PlatformSpecific
{
    public class ScanDevicesScreenMobile : ScanDevicesScreenBase
    {
        
        private HwInfoDialog infoDialog;
        
        private HWInfoView infoView;

        protected override void Initialize()
        {
            base.Initialize();

            this.CreateSupportButtons();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            this.continueButton.Bottom = this.Height - 20;
            this.helpButton.Left = 52;
            this.helpButton.Bottom = this.Height - 20;
        }
    
        public HWInfoView InfoView
        {
            get => this.infoView;
            set
            {
                this.infoView = value;
                this.infoDialog.InfoView = infoView;
            }
        }

        public override SelectedDeviceViewBase CreateSelectedDeviceView()
        {
            var selectedDeviceView = UIView.Create<SelectedDeviceViewMobile>(base.transform, null);
            selectedDeviceView.ShowInfoAction = this.ShowInfoDialog;

            // The dialog is created after the device view, under the same parent.
            this.infoDialog = UIView.Create<HwInfoDialog>(base.transform, null);
            this.infoDialog.Hidden = true;
            return selectedDeviceView;
        }

        private void ShowInfoDialog(HWInfoView hwInfoView)
        {
            this.infoDialog.Active = true;
            // As the last sibling, the dialog is drawn above the screen's other children.
            this.infoDialog.SetAsLastSibling();
        }
    }
}
