/*
 * Serializable record of one pause: two offsets from the start and the pause's own elapsed length.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivityPausesUploadData
	{
		public double ElapsedTimeSecondsFromStart { get; set; }
		public double MovingTimeSecondsFromStart { get; set; }
		public double ElapsedTimeSeconds { get; set; }
	}
}
