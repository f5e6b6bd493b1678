/*
 * Reader for heart-rate pages that carry nothing beyond the shared fields.
 */
namespace Sydenor.Backend.Device.Ant.HeartRate
{
	public class CommonHeartRatePage : BaseHeartRatePageValue
	{
		public CommonHeartRatePage(byte[] data) : base(data)
		{
		}
	}
}
