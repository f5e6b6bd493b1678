/*
 * Holds the summary of one route for tile and edit views, built from either of two contract
 * shapes. The creator-preview constructor fills only the name, distance and climb, and leaves
 * every other member at its default. The route-contract constructor copies the full set and
 * converts geometry, time and partner. ToMultiLapRouteOverview scales distance and climb in place.
 * Completion and UserProgress derive ride state from LastPosition against that possibly scaled
 * distance, and Equals and GetHashCode cover the same member set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using JetBrains.Annotations;
using Sydenor.Backend.Common.Interfaces;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.Backend.Route.Model
{
    /// <summary>
    /// Shared class for RouteTileViewModel & MultiLapGroupTileViewModel,
    /// RouteEditViewModel & MultiLapGroupEditViewModel contain RouteOverview property
    /// and override their functionality in IRouteTileViewModel/IRouteEditViewModel interfaces
    /// using delegation.
    /// </summary>
    public class RouteOverview : IWithId, IEquatable<RouteOverview>
    {
        /// <summary>
        /// For normal convertor
        /// </summary>
        /// <param name="container"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public RouteOverview(RouteCreatorPreviewData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(
                    $"{nameof(RouteOverview)} cannot be created because {nameof(container)} is null.");
            }

            Name = container.Name;
            DistanceMeters = container.DistanceMeters;
            // The (int) cast truncates the decimal toward zero, so 412.9 becomes 412, and a value
            // outside the int range throws OverflowException.
            AscendedMeters = (int) container.AscendedMeters;
        }

        /// <summary>
        /// For normal convertor and MultiLapGroup convertor
        /// </summary>
        /// <param name="container"></param>
        public RouteOverview(RouteContractData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(
                    $"{nameof(RouteOverview)} cannot be created because {nameof(container)} is null.");
            }

            Id = container.Id;
            Name = container.Name;
            DistanceMeters = container.DistanceMeters;
            AscendedMeters = (int) container.AscendedMeters;

            CoinsForCompletion = container.CoinsForCompletion;
            OnlineRidersCount = container.OnlineRidersCount;
            // Null or empty input yields an empty list, so this path never leaves the property
            // null; otherwise each point is copied into a new object inside a read-only
            // collection.
            SimplifiedGeometryPoints = container.SimplifiedGeometryPoints.IsNullOrEmpty()
                ? new List<RouteGeometryPointData>()
                : new System.Collections.ObjectModel.ReadOnlyCollection<RouteGeometryPointData>(
                    container.SimplifiedGeometryPoints
                        .Select(p => new RouteGeometryPointData
                        {
                            Latitude = p.Latitude,
                            Longitude = p.Longitude,
                            Distance = p.Distance,
                            Altitude = p.Altitude
                        }).ToList());
            Thumbnail = container.Thumbnail;
            Rating = container.Rating;
            // Seconds become a TimeSpan, e.g. 5400 gives 1 h 30 min.
            EstimatedTime = TimeSpan.FromSeconds(container.EstimatedTimeSeconds);
            Flags = container.Flags;
            CountryCodeIso = container.CountryCodeIso;
            // Only the first partner is kept; a null or empty list leaves Partner null.
            Partner = container.Partners?.FirstOrDefault();
            LastPosition = container.LastPosition;
            IsOfficialContent = container.IsOfficialContent;
            IsEnhanced = container.IsEnhanced;
            IsVideoRoute = container.IsVideoRoute;
            
            Accessibility = container.Accessibility;
        }

        /// <summary>
        /// Mutates and returns the argument, not this instance. The single-lap distance is saved to
        /// LapDistanceMeters before distance and climb are multiplied. For example, 5000 m with 120
        /// m climb and 3 laps gives lap 5000, total 15000 and climb 360. A second call on the same
        /// object multiplies again and overwrites the lap distance with the scaled total. These
        /// members feed Equals and GetHashCode, so the object must not sit in a hash set while this
        /// runs.
        /// </summary>
        public RouteOverview ToMultiLapRouteOverview([NotNull] RouteOverview overview, int lapCount)
        {
            overview.LapDistanceMeters = overview.DistanceMeters;
            overview.DistanceMeters *= lapCount;
            overview.AscendedMeters *= lapCount;

            return overview;
        }

        private const double CompletionToleranceMeters = 1.0d;

        public int Id { get; }
        public string Name { get; }
        public double DistanceMeters { get; private set; }
        public double LapDistanceMeters { get; private set; }
        public int AscendedMeters { get; private set; }
        public int CoinsForCompletion { get; }
        public int OnlineRidersCount { get; }
        public IReadOnlyList<RouteGeometryPointData> SimplifiedGeometryPoints { get; }
        public string Thumbnail { get; }
        public double Rating { get; }
        public TimeSpan EstimatedTime { get; }
        public IReadOnlyList<string> Flags { get; }
        public string CountryCodeIso { get; }
        public PartnerContractData Partner { get; }

        public double LastPosition { get; }

        /// <summary>
        /// Completed rides report exactly 1; otherwise the ratio is clamped to 0..1, e.g. position
        /// 2500 on a 10000 m route gives 0.25.
        /// </summary>
        public float UserProgress => Completion == RouteCompletion.Completed
            ? 1.0f
            : Mathf.Clamp01((float) (LastPosition / DistanceMeters));

        public bool IsOfficialContent { get; }
        public bool IsEnhanced { get; }
        public bool IsVideoRoute { get; }
        public RouteAccessibility Accessibility { get; }

        public RouteCompletion Completion
        {
            get
            {
                // Zero or negative positions mean the route has not been started.
                if (LastPosition <= 0)
                {
                    return RouteCompletion.NotRidden;
                }

                // Checked against the total DistanceMeters, so on a multi-lap overview the last
                // lap must be finished, e.g. 14999.5 of 15000 m leaves 0.5 and counts as
                // Completed.
                var remainingDistance = DistanceMeters - LastPosition;
                return remainingDistance <= CompletionToleranceMeters
                    ? RouteCompletion.Completed
                    : RouteCompletion.InProgress;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact runtime type match, so an instance of a derived type never equals
            // a base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((RouteOverview) obj);
        }

        public bool Equals(RouteOverview other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // Doubles are compared exactly. Partner, IsOfficialContent and IsEnhanced are not
            // compared, while UserProgress is compared even though it is derived from LastPosition
            // and DistanceMeters.
            return Id == other.Id 
                && Name == other.Name 
                && DistanceMeters == other.DistanceMeters
                && LapDistanceMeters == other.LapDistanceMeters
                && AscendedMeters == other.AscendedMeters 
                && CoinsForCompletion == other.CoinsForCompletion 
                && OnlineRidersCount == other.OnlineRidersCount
                && SimplifiedGeometryPoints.NullableSequenceEqual(other.SimplifiedGeometryPoints)
                && Thumbnail == other.Thumbnail 
                && Rating == other.Rating 
                && EstimatedTime.Equals(other.EstimatedTime)
                && Flags.NullableSequenceEqual(other.Flags)
                && CountryCodeIso == other.CountryCodeIso
                && LastPosition == other.LastPosition 
                && UserProgress == other.UserProgress 
                && Accessibility == other.Accessibility
                && IsVideoRoute == other.IsVideoRoute;
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            // Adds the same members Equals compares, so equal overviews produce equal hashes.
            hash.Add(Id);
            hash.Add(Name);
            hash.Add(DistanceMeters);
            hash.Add(LapDistanceMeters);
            hash.Add(AscendedMeters);
            hash.Add(CoinsForCompletion);
            hash.Add(OnlineRidersCount);
            // The lists contribute only their counts, so two overviews that are equal by sequence
            // always hash the same.
            hash.Add(SimplifiedGeometryPoints?.Count ?? 0);
            hash.Add(Thumbnail);
            hash.Add(Rating);
            hash.Add(EstimatedTime);
            hash.Add(Flags?.Count ?? 0);
            hash.Add(CountryCodeIso);
            hash.Add(LastPosition);
            hash.Add(UserProgress);
            hash.Add(Accessibility);
            hash.Add(IsVideoRoute);
            return hash.ToHashCode();
        }
    }
}
