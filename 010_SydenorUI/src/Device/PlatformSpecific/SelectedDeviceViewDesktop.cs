/*
 * Desktop selected-device view; keeps all base behaviour unchanged.
 */
namespace Sydenor.UI.Device.PlatformSpecific
{
    public class SelectedDeviceViewDesktop : SelectedDeviceViewBase
    {
    }
}
