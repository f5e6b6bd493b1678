/*
 * Links a segment id to the summary recorded for one pass of it.
 */
namespace Sydenor.Backend.Activity.Model.Upload
{
	public class ActivitySegmentsPassesUploadData
	{
		public string Id { get; set; }
		public ActivitySegmentSummariesUploadData Summaries { get; set; }
	}
}
