/*
 * Serializable tile for a route in a list: id, name, distance and climb, coins, online riders,
 * simplified geometry, thumbnail, rating, estimated time, segment count, flags, user progress,
 * partner and content markers, accessibility, caption, context and a click action.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Route
{
	[Serializable]
	public class RouteTileViewModelContractData : IContentViewModelContractData
	{
		public int RouteId { get; set; }

		public string Name { get; set; }

		public double DistanceMeters { get; set; }

		public double AscendedMeters { get; set; }

		public int CoinsForCompletion { get; set; }

		public int OnlineRidersCount { get; set; }

		/// <summary>
		/// An array rather than a list; null unless assigned.
		/// </summary>
		public RouteGeometryPointContractData[] SimplifiedGeometryPoints { get; set; }

		public string Thumbnail { get; set; }

		public double Rating { get; set; }

		public TimeSpan EstimatedTime { get; set; }

		public int SegmentsCount { get; set; }

		public List<string> Flags { get; set; }

		public float UserProgress { get; set; }

		/// <summary>
		/// Nullable, so it has three states: true, false, or null when no challenge task value is
		/// given.
		/// </summary>
		public bool? ChallengeTaskCompleted { get; set; }

		public bool ShowDetailedVideoInfo { get; set; }

		public PartnerContractData Partner { get; set; }

		public bool IsOfficialContent { get; set; }

		public bool IsEnhanced { get; set; }

		public RouteAccessibility Accessibility { get; set; }

		public bool IsVideoRoute { get; set; }

		public string CaptionTag { get; set; }

		public TileContextContractData Context { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
