using Sydenor.UI.Common.Utils;
using Sydenor.UI.Device.Tapis.Components;
using Sydenor.UI.GlobalConstants;
using PeldaRia.UI;

namespace Sydenor.UI.Device
{
    /// <summary>
    /// Uses the base view's layout unchanged.
    /// </summary>
    public class DeviceSourceViewDesktop : DeviceSourceViewBase
    {
    }
}
