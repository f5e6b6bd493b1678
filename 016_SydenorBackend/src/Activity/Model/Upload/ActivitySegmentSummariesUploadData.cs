/*
 * Summary of one segment pass, holding only its elapsed time in seconds.
 */
namespace Sydenor.Backend.Activity.Model.Upload
{
	public class ActivitySegmentSummariesUploadData
	{
		public double ElapsedTimeSeconds { get; set; }
	}
}
