/*
 * Mobile variant: mobile source views, plus the help button anchored bottom-left at Inset with its
 * bottom level with the save button's.
 */
namespace Sydenor.UI.Device.Cycling.PlatformSpecific
{
    public class CyclingPairedDevicesScreenMobile : CyclingPairedDevicesScreenBase
    {
        #region Creation
        protected override DeviceSourceViewBase CreateDeviceSourceView() => Create<DeviceSourceViewMobile>(transform);
        #endregion

        #region Base

        protected override void Initialize()
        {
            base.Initialize();

            CreateSupportButtons();
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            helpButton.Left = Inset;
            helpButton.Bottom = Height - Inset;
        }

        #endregion
    }
}
