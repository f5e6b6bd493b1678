/*
 * Desktop device source view that adds nothing to the base view's behavior.
 */
using PeldaRia.UI;

namespace Sydenor.UI.Device
{
    public class DeviceSourceViewDesktop : DeviceSourceViewBase
    {
    }
}
