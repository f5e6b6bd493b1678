/*
 * One teleport use: its elapsed and moving time from the start, and the distance before and after
 * the jump.
 */
namespace Sydenor.Backend.Activity.Model.Upload
{
	public class ActivityTeleportUsagesUploadData
	{
		public double ElapsedTimeSecondsFromStart { get; set; }
		public double MovingTimeSecondsFromStart { get; set; }
		public double BeforeJumpDistanceMeters { get; set; }
		public double AfterJumpDistanceMeters { get; set; }
	}
}
