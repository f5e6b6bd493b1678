/*
 * tvOS scan screen: uses the desktop selected-device view and adds a white help text label at 40
 * units from the left, vertically centered on the continue button.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device.PlatformSpecific
{
    public class ScanDevicesScreenTvOS : ScanDevicesScreenBase
    {
        private UILabel supportLabel;

        /// <summary>
        /// The desktop view type is reused on tvOS.
        /// </summary>
        public override SelectedDeviceViewBase CreateSelectedDeviceView()
        {
            return Create<SelectedDeviceViewDesktop>(transform);
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            supportLabel = LabelFactory.Create(transform, 16, Common.Consts.FontTypeFace.Proportional);
            supportLabel.name = "supportLabel";
            supportLabel.Text = I18n.Settings.Get("needHelpGoTo ") + " https://help.example/get-started";
            supportLabel.Color = Colors.White;
            // Sizes the label to its text, so its left edge and vertical center place it exactly.
            supportLabel.TrimSize();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            supportLabel.Left = 40;
            supportLabel.CenterY = continueButton.CenterY;
        }
    }
}
