/*
 * Serializable table of route facts: climbing meters, average and maximum percent, online riders,
 * country code, an IsAr flag, video quality and flag, and a rating with its count.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.Route
{
	[Serializable]
	public class RouteTableViewModelContractData : IContentViewModelContractData
	{
		public double AscendedMeters { get; set; }

		public double AvgPercent { get; set; }

		public double MaxPercent { get; set; }

		public int OnlineRidersCount { get; set; }

		public string CountryCodeIso { get; set; }

		public bool IsAr { get; set; }

		public RouteVideoQuality VideoQuality { get; set; }

		public int RatingsCount { get; set; }

		public double Rating { get; set; }

		public bool IsVideoRoute { get; set; }
	}
}
