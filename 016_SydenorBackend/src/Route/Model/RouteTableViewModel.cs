/*
 * Copies a route's table stats from contract data in its constructor: climb, average and maximum
 * grade, riders online, AR flag, country, ratings and video details. Only the video quality is
 * converted, through RouteConvertor. A null contract throws ArgumentNullException.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Api;

namespace Sydenor.Backend.Route.Model
{
    public class RouteTableViewModel : IContentData
    {
        public double AscendedMeters { get; }
        public double AvgPercent { get; }
        public double MaxPercent { get; }
        public int OnlineRidersCount { get; }
        public bool IsAr { get; }
        public string CountryCodeIso { get; }
        public int RatingsCount { get; }
        public double Rating { get; }
        public bool IsVideoRoute { get; }
        public RouteVideoQuality VideoQuality { get; }

        public RouteTableViewModel(RouteTableViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            // Climb stays a double here, unlike the tile and overview models, which store it as an
            // int.
            AscendedMeters = data.AscendedMeters;
            AvgPercent = data.AvgPercent;
            MaxPercent = data.MaxPercent;
            OnlineRidersCount = data.OnlineRidersCount;
            IsAr = data.IsAr;
            CountryCodeIso = data.CountryCodeIso;

            RatingsCount = data.RatingsCount;
            Rating = data.Rating;
            IsVideoRoute = data.IsVideoRoute;
            VideoQuality = RouteConvertor.ToRouteVideoQuality(data.VideoQuality);
        }
    }
}
