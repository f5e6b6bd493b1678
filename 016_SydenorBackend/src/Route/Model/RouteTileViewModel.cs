/*
 * Builds the state of one route tile from one of two sources. The RouteOverview constructor reuses
 * the overview's already converted members, passes no tile context to the base and always tags
 * analytics with the route id. The contract constructor converts geometry and climb itself and
 * takes its context from the contract or from the caption tag. It chooses its analytics by whether
 * an address is given. Apart from UserProgress, which has a public setter, every member declared
 * here is fixed after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.AnalyticsNew.Common;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Common.Model;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Api;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;

namespace Sydenor.Backend.Route.Model
{
    /// <summary>
    /// For RoutesContentRow, RouteFavouriteContentRow and RouteCreatorContentRow.
    /// </summary>
    public sealed class RouteTileViewModel : BaseTileViewModel
    {
        public int RouteId { get; }
        public bool? ChallengeTaskCompleted { get; }
        public string Name { get; }
        public double DistanceMeters { get; }
        public int AscendedMeters { get; }
        public int CoinsForCompletion { get; }
        public int OnlineRidersCount { get; }
        public IReadOnlyList<RouteGeometryPointData> SimplifiedGeometryPoints { get; }
        public string Thumbnail { get; }
        public double Rating { get; }
        public TimeSpan EstimatedTime { get; }
        public IReadOnlyList<string> Flags { get; }
        public float UserProgress { get; set; }
        public PartnerViewModel Partner { get; }
        public bool IsOfficialContent { get; }
        public bool IsEnhanced { get; }
        public bool ShowDetailedVideoInfo { get; }
        public RouteAccessibility Accessibility { get; }
        public bool IsVideoRoute { get; }
        public override ITileAnalyticsData Analytics { get; }

        public RouteTileViewModel(RouteOverview container,
            bool showDetailedVideoInfo = false,
            RemoteAppActionContractData overrideRemoteAppAction = null)
            : base(null, overrideRemoteAppAction)
        {
            // A null overview throws ArgumentNullException; the base has already been given a null
            // context and the optional click action override, which may itself be null.
            if (container == null)
            {
                throw new ArgumentNullException(
                    $"{nameof(RouteTileViewModel)} cannot be created because {nameof(container)} is null.");
            }

            RouteId = container.Id;
            Name = container.Name;
            DistanceMeters = container.DistanceMeters;
            AscendedMeters = container.AscendedMeters;

            CoinsForCompletion = container.CoinsForCompletion;
            OnlineRidersCount = container.OnlineRidersCount;
            // The overview's list is shared by reference, not copied.
            SimplifiedGeometryPoints = container.SimplifiedGeometryPoints;
            Thumbnail = container.Thumbnail;
            Rating = container.Rating;
            EstimatedTime = container.EstimatedTime;
            Flags = container.Flags;
            // This is a snapshot of the overview's computed progress at construction, so later
            // changes to the overview are not reflected.
            UserProgress = container.UserProgress;
            // Partner is wrapped only when present; ChallengeTaskCompleted is never set on this
            // path and stays null.
            Partner = container.Partner != null ? new PartnerViewModel(container.Partner) : null;
            IsOfficialContent = container.IsOfficialContent;
            IsEnhanced = container.IsEnhanced;
            IsVideoRoute = container.IsVideoRoute;
            ShowDetailedVideoInfo = showDetailedVideoInfo;
            // This path always uses the plain route analytics keyed by the id text, e.g. "route"
            // with "42".
            Analytics = new TileAnalyticsData("route", RouteId.ToString());
            Accessibility = container.Accessibility;
        }

        /// <summary>
        /// For outcoming components with address
        /// </summary>
        public RouteTileViewModel(RouteTileViewModelContractData data, IAddressable address = null)
            : base(data.Context ?? TileContextData.FromCaptionTag(data.CaptionTag), data.OnClickAction)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            RouteId = data.RouteId;
            Name = data.Name;
            DistanceMeters = data.DistanceMeters;
            // Math.Round uses banker's rounding by default, so 412.5 becomes 412 and 413.5 becomes
            // 414, whereas the overview constructor truncates 412.9 to 412.
            AscendedMeters = (int) Math.Round(data.AscendedMeters);

            CoinsForCompletion = data.CoinsForCompletion;
            OnlineRidersCount = data.OnlineRidersCount;
            // Same conversion as in RouteOverview: null or empty gives an empty list, otherwise
            // copied points in a read-only collection.
            SimplifiedGeometryPoints = data.SimplifiedGeometryPoints.IsNullOrEmpty()
                ? new List<RouteGeometryPointData>()
                : new System.Collections.ObjectModel.ReadOnlyCollection<RouteGeometryPointData>(
                    data.SimplifiedGeometryPoints.Select(p => new RouteGeometryPointData
                    {
                        Latitude = p.Latitude,
                        Longitude = p.Longitude,
                        Distance = p.Distance,
                        Altitude = p.Altitude
                    }).ToList());
            Thumbnail = data.Thumbnail;
            Rating = data.Rating;
            EstimatedTime = data.EstimatedTime;
            Flags = data.Flags;
            // Progress is taken as sent, not recomputed from a position as RouteOverview does.
            UserProgress = data.UserProgress;
            ChallengeTaskCompleted = data.ChallengeTaskCompleted;
            Partner = data.Partner != null ? new PartnerViewModel(data.Partner) : null;
            IsOfficialContent = data.IsOfficialContent;
            IsEnhanced = data.IsEnhanced;
            IsVideoRoute = data.IsVideoRoute;
            ShowDetailedVideoInfo = data.ShowDetailedVideoInfo;
            Accessibility = data.Accessibility;
            // With an address, the analytics come from it; without one they fall back to the same
            // route-id form the other constructor uses.
            Analytics = address == null
                ? new TileAnalyticsData("route", RouteId.ToString())
                : new AddressableTileAnalyticsData(address);
        }
    }
}
