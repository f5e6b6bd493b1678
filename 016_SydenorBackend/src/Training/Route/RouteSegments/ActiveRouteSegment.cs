using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Riders;
using System;

namespace Sydenor.Backend.Training.Route.RouteSegments
{
	public class ActiveRouteSegment
	{
		private readonly RouteRider mainRider;
		private readonly RouteTraining training;

		private readonly double initialTime;
		/// <summary>
		/// Climb and time are captured on entry, so segment values count only from where the main
		/// rider joined.
		/// </summary>
		private readonly double initialClimb;

		private RouteSegment Segment { get; }
		public string SegmentId => Segment.Id;
		public SoldeTia.Bff.Model.Response.RouteSegmentType SegmentType => Segment.Type;
		public string ClimbCategory => Segment.ClimbCategory;
		public string SegmentName => Segment.Name;
		/// <summary>
		/// Total time since we are in the segment.
		/// </summary>
		public double SegmentTime => training.TotalTime - initialTime;
		/// <summary>
		/// Percentage we passed through the segment.
		/// </summary>
		public double SegmentProgress => 1 - RemainingDistance / Segment.DistanceMeters;
		/// <summary>
		/// Remaining distance in m until we hit the end of the segment
		/// </summary>
		public double RemainingDistance => Segment.EndPointDistanceMeters - mainRider.LapDistance;
		/// <summary>
		/// Remaining climb in m until we hit the end of the segment
		/// </summary>
		public double RemainingClimb => Segment.ElevationMeters - (mainRider.Climb - initialClimb);

		public ActiveRouteSegment(RouteSegment segment, RouteTraining training)
		{
			Segment = segment;
			mainRider = training.MainRider;
			this.training = training;
			// Captured at creation; creating this later than the segment start shortens
			// SegmentTime.
			initialTime = training.TotalTime;
			initialClimb = mainRider.Climb;
		}
	}
}
