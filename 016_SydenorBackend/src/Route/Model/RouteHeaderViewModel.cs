/*
 * Holds two models. The first is a read-only route header built from contract data. The second is
 * a mutable geometry point that System.Text.Json maps to lowercase property names and that
 * compares by value. The header constructor rejects null input, copies scalar fields unchanged and
 * wraps partner and creator data only when they are present. The geometry point's two Equals
 * overloads and its GetHashCode use the same four values, so equal points produce equal hashes and
 * can act as set or dictionary keys.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Route.Model
{
    /// <summary>
    /// Show route header information
    /// </summary>
    public class RouteHeaderViewModel : IContentData
    {
        public int RouteId { get; }
        public string Name { get; }
        public string Description { get; }
        public string CountryCodeIso { get; }
        public double Rating { get; }
        public int RatingsCount { get; }
        public double DistanceMeters { get; }
        public double AscendedMeters { get; }
        public int CoinsForCompletion { get; }
        public PartnerViewModel Partner { get; }
        public CreatedByViewModel CreatedBy { get; }
        public bool IsOfficialContent { get; }
        public bool IsEnhanced { get; }
        public RouteAccessibility Accessibility { get;  }
        public bool IsVideoRoute { get;  }
        public bool IsArRoute { get; }
        public int PersonalRecordSeconds { get; }
        public int EstimatedTimeSeconds { get; }
        
        public RouteHeaderViewModel(RouteHeaderViewModelContractData data)
        {
            // Null input fails here with ArgumentNullException before any property is set.
            if (data is null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            RouteId = data.RouteId;
            Name = data.Name;
            Description = data.Description;
            CountryCodeIso = data.CountryCodeIso;
            Rating = data.Rating;
            RatingsCount = data.RatingsCount;
            DistanceMeters = data.DistanceMeters;
            AscendedMeters = data.AscendedMeters;
            CoinsForCompletion = data.CoinsForCompletion;
            // Partner and CreatedBy stay null when the contract has no matching data, so consumers
            // must null-check them.
            Partner = data.Partner != null ? new PartnerViewModel(data.Partner) : null;
            CreatedBy = data.CreatedBy != null ? new CreatedByViewModel(data.CreatedBy) : null;
            IsOfficialContent = data.IsOfficialContent;
            IsEnhanced = data.IsEnhanced;
            Accessibility = data.Accessibility;
            IsVideoRoute = data.IsVideoRoute;
            IsArRoute = data.IsArRoute;
            PersonalRecordSeconds = data.PersonalRecordSeconds;
            EstimatedTimeSeconds = data.EstimatedTimeSeconds;
        }
    }
    
    /// <summary>
    /// The properties have public setters, so changing a point after adding it to a hash-based
    /// collection changes its hash, and the collection may then fail to find it.
    /// </summary>
    public class RouteGeometryPointData : IEquatable<RouteGeometryPointData>
    {
        [System.Text.Json.Serialization.JsonPropertyName("latitude")]
        public double Latitude { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("longitude")]
        public double Longitude { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("distance")]
        public double Distance { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("altitude")]
        public double Altitude { get; set; }

        /// <summary>
        /// Checks null first, then same reference, then exact runtime type, and only then compares
        /// values through the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so an instance of a derived type never equals a
            // base-type instance, even when all four values match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((RouteGeometryPointData)obj);
        }

        public bool Equals(RouteGeometryPointData other)
        {
            if (other is null)
            {
                return false;
            }

            // The four values are compared with exact double equality, so tiny rounding
            // differences make points unequal, and a NaN in any field makes the comparison false.
            if (other is RouteGeometryPointData other1 &&
                Latitude == other1.Latitude &&
                Longitude == other1.Longitude &&
                Distance == other1.Distance &&
                Altitude == other1.Altitude)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Combines the same four values that Equals compares, which keeps equal points hashing
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Latitude, Longitude, Distance, Altitude);
        }
    }

}
