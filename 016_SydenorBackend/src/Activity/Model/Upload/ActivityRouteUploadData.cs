/*
 * Serializable route state for an upload: the route id, an optional last position in meters,
 * nearby riders and segment passes.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivityRouteUploadData
	{
		public string Id { get; set; }
		public double? LastPositionMeters { get; set; }
		public List<ActivityNearbyRiderUploadData> NearbyRiders { get; set; }
		public List<ActivitySegmentsPassesUploadData> SegmentsPasses { get; set; }
	}
}
