/*
 * Uses the base screen unchanged, with no focus navigation added.
 */
namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionScreenMobile : DeviceAutomaticConnectionScreenBase
	{
	}
}
