/*
 * Records one rider's time on a route segment and compares it with the segment's stored personal
 * record and best effort. A missing active segment yields a NaN time, which marks the result
 * invalid and sorts it after every valid result.
 */
using System;
using System.Linq;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;

// ReSharper disable LocalizableElement

namespace Sydenor.Backend.Training.Route.RouteSegments
{
	public class RouteSegmentResult : IComparable<RouteSegmentResult>
	{
		public RouteSegment Segment { get; }
		public double Time { get; }

		public string Username { get; }
		public string ProfileImageUrl { get; }

		public double TimePr { get; }
		public double TimeBest { get; }

		public RouteSegmentExpectedResult ExpectedResult { get; private set; }

		public UserGender RiderGender { get; }

		public RouteSegmentResult(RouteSegment segment, ActiveRouteSegment activeSegment, IRouteRider routeRider)
		{
			Segment = segment;
			Time = activeSegment?.SegmentTime ?? double.NaN;

			Username = routeRider.Username;
			ProfileImageUrl = routeRider.AvatarUrl;
			RiderGender = routeRider.Gender;
			var bestTime = segment.Efforts.FirstOrDefault(e => e.Type is SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Kom or SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Qom);
			// A stored time of 0 is treated like no effort and leaves TimeBest at 0, so
			// OvercomeBest is false for any time of 0 or more.
			if (bestTime != null && bestTime.TimeInSeconds != 0)
			{
				TimeBest = bestTime.TimeInSeconds;
			}
			var prTime = segment.Efforts.FirstOrDefault(e => e.Type == SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Pr);
			if (prTime != null && prTime.TimeInSeconds != 0)
			{
				TimePr = prTime.TimeInSeconds;
			}
		}

		public void SetNewExpectedResult(RouteSegmentExpectedResult expectedResult)
		{
			ExpectedResult = expectedResult;
		}

		/// <summary>
		/// A NaN Time makes both differences NaN, and NaN &lt; 0 is false.
		/// </summary>
		public bool OvercomePr => Time - TimePr < 0;
		public bool OvercomeBest => Time - TimeBest < 0;
		/// <summary>
		/// Only positions 1 to 10 count, and a null expected result does not.
		/// </summary>
		public bool InTop10 => ExpectedResult is { Position: > 0 and <= 10 };

		public bool HasNewAccomplishment => OvercomePr || OvercomeBest || InTop10;

		public bool IsValid => !double.IsNaN(Time);

		public int CompareTo(RouteSegmentResult other)
		{
			// NaN times compare equal to each other and a null other counts like NaN, so an
			// ascending sort puts the fastest first and invalid results last.
			if (double.IsNaN(Time)  && (other == null || double.IsNaN(other.Time)))
			{
				return 0;
			}
			if (double.IsNaN(Time))
			{
				return 1;
			}
			if ( other == null || double.IsNaN(other.Time))
			{
				return -1;
			}

			return Time.CompareTo(other.Time);
		}
	}
}
