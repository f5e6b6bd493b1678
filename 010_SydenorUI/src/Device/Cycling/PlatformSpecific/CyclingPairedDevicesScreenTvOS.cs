/*
 * tvOS variant: reuses the desktop source view. In place of a help button, it shows a bold help
 * text label at the left inset, vertically centered on the save button.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;

namespace Sydenor.UI.Device.Cycling.PlatformSpecific
{
    public class CyclingPairedDevicesScreenTvOS : CyclingPairedDevicesScreenBase
    {
        protected UILabel needHelpLabel;
        
        /// <summary>
        /// Same view type as desktop.
        /// </summary>
        protected override DeviceSourceViewBase CreateDeviceSourceView() => Create<DeviceSourceViewDesktop>(transform);

        /// <summary>
        /// Does not call CreateSupportButtons, so helpButton stays null and navigation has no help
        /// node.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            needHelpLabel = LabelFactory.Design3.Create(transform, "needHelpLabel", 
                LabelStyles.Text20Bold, Common.Consts.Colors.Design3.Text.Default, 
                I18n.Settings.Get("needHelpGoTo ") + " https://help.example/get-started");
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            needHelpLabel.Left = Inset;
            needHelpLabel.CenterY = saveAndCloseButton.CenterY;
        }
    }
}
