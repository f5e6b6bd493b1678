/*
 * Describes a route search: a text term, numeric ranges, author, country and tag lists, content
 * flags, sorting and paging. The public constructor maps the search screen's filter and a page
 * onto the private one, which fixes the fields the screen does not set. Queries compare by value
 * through Equals and GetHashCode. IsDefault reports whether a query matches the untouched screen
 * on its first page. Lists compare in order, and a null list and an empty one hash alike but are
 * not equal.
 */
using MPCommon.Messages;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Route.Search.Model
{
    public class SearchQuery : IEquatable<SearchQuery>
    {
        public string SearchTerm { get; }
        public int? MinDistance { get; }
        public int? MaxDistance { get; }
        public int? MinAscended { get; }
        public int? MaxAscended { get; }
        public int? MinEta { get; }
        public int? MaxEta { get; }
        public int? MinMaxSlope { get; }
        public int? MaxMaxSlope { get; }
        public int? MinAvgSlope { get; }
        public int? MaxAvgSlope { get; }
        public double? MinLatitude { get; }
        public double? MaxLatitude { get; }
        public double? MinLongitude { get; }
        public double? MaxLongitude { get; }
        public IReadOnlyList<string> CreatedBy { get; }
        public bool CreatedByMe { get; }
        public bool CreatedByFriends { get; }
        public IReadOnlyList<string> Countries { get; }
        public IReadOnlyList<string> RouteTags { get; }
        public bool MultiLapOnly { get; }
        public string InCollectionSlug { get; }
        public string ContentSource { get; }
        public bool IncludeNonAR { get; }
        public bool ExcludeRiddenRoutes { get; }
        public int? Limit { get; }
        public int? Offset { get; }
        public string SortBy { get; }
        public SortOrder SortOrder { get; }

        /// <summary>
        /// Builds the query from the search screen's filters and a page. Countries are sent by
        /// their two-letter codes, the form a route's CountryCodeIso holds.
        /// </summary>
        public SearchQuery(RouteFilterData filter, RequestPagination pagination)
            : this(
                filter.SearchedText,
                filter.SelectedTags,
                filter.Countries?.Select(c => c.TwoLetterCode).ToList(),
                filter.Distance.Min,
                filter.Distance.Max,
                filter.Ascended.Min,
                filter.Ascended.Max,
                filter.MaxSlope.Min,
                filter.MaxSlope.Max,
                filter.AvgSlope.Min,
                filter.AvgSlope.Max,
                filter.IncludeCommunityRoutes,
                filter.IncludeNonArRoutes,
                filter.ExcludeRiddenRoutes,
                filter.SortBy,
                filter.SortOrder,
                filter.Authors,
                filter.CreatedByFriends,
                filter.CreatedByMe,
                pagination ?? new RequestPagination())
        {
        }

        /// <summary>
        /// Parameters are positional and several share a type, so swapping two int? ranges or
        /// adjacent bool flags would still compile. pagination must be non-null here; the public
        /// constructor ensures this.
        /// </summary>
        private SearchQuery(
            string searchQuery,
            IReadOnlyList<string> tags,
            IReadOnlyList<string> countries,
            int? minDistance,
            int? maxDistance,
            int? minAscended,
            int? maxAscended,
            int? minMaxSlope,
            int? maxMaxSlope,
            int? minAvgSlope,
            int? maxAvgSlope,
            bool includeCommunityRoutes,
            bool includeNonArRoutes,
            bool excludeRiddenRoutes,
            string sortBy,
            SortOrder sortOrder,
            IReadOnlyList<string> createdBy,
            bool createdByFriends,
            bool createdByMe,
            RequestPagination pagination)
        {
            SearchTerm = searchQuery;
            // Missing tags and countries become empty collections, but a null createdBy stays
            // null, which IsDefault and Equals both handle.
            RouteTags = tags ?? Array.Empty<string>();
            Countries = countries ?? new List<string>();
            MinDistance = minDistance;
            MaxDistance = maxDistance;
            MinAscended = minAscended;
            MaxAscended = maxAscended;
            // This constructor always leaves the ETA and latitude/longitude bounds null,
            // MultiLapOnly false and InCollectionSlug null.
            MinEta = null;
            MaxEta = null;
            MinMaxSlope = minMaxSlope;
            MaxMaxSlope = maxMaxSlope;
            MinAvgSlope = minAvgSlope;
            MaxAvgSlope = maxAvgSlope;
            MinLatitude = null;
            MaxLatitude = null;
            MinLongitude = null;
            MaxLongitude = null;
            MultiLapOnly = false;
            InCollectionSlug = null;
            CreatedBy = createdBy;
            CreatedByMe = createdByMe;
            CreatedByFriends = createdByFriends;
            SortBy = sortBy;
            SortOrder = sortOrder;
            Limit = pagination.Limit;
            Offset = pagination.Offset;
            // Including community routes lifts the source restriction by leaving it null.
            // Otherwise only "official" is requested, which is the value IsDefault expects.
            ContentSource = includeCommunityRoutes ? null : "official";
            IncludeNonAR = includeNonArRoutes;
            ExcludeRiddenRoutes = excludeRiddenRoutes;
        }


        /// <summary>
        /// True only when every criterion is unset, the source is "official", Limit is 48 with
        /// Offset 0, SortBy is empty and the order is descending. Here a null and an empty string
        /// or list both count as unset, unlike in Equals. A query built with includeCommunityRoutes
        /// true has ContentSource null and is never default.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                if (String.IsNullOrEmpty(SearchTerm)
                    && !MinDistance.HasValue
                    && !MaxDistance.HasValue
                    && !MinAscended.HasValue
                    && !MaxAscended.HasValue
                    && !MinEta.HasValue
                    && !MaxEta.HasValue
                    && !MinMaxSlope.HasValue
                    && !MaxMaxSlope.HasValue
                    && !MinAvgSlope.HasValue
                    && !MaxAvgSlope.HasValue
                    && !MinLatitude.HasValue
                    && !MaxLatitude.HasValue
                    && !MinLongitude.HasValue
                    && !MaxLongitude.HasValue
                    && (CreatedBy == null || CreatedBy.Any() == false)
                    && (Countries == null || Countries.Any() == false)
                    && (RouteTags == null || RouteTags.Any() == false)
                    && MultiLapOnly == false
                    && String.IsNullOrEmpty(InCollectionSlug)
                    && false == IncludeNonAR
                    && false == ExcludeRiddenRoutes
                    && false == CreatedByMe
                    && false == CreatedByFriends
                    && ContentSource == "official"
                    && Limit == 48
                    && Offset == 0
                    && String.IsNullOrEmpty(SortBy)
                    && SortOrder == SortOrder.Descending)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Checks for null and reference identity first, so x.Equals(x) returns true without
        /// comparing fields.
        /// </summary>
        public bool Equals(SearchQuery other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Strings and nullable ints compare with ==. The boxed latitude and longitude values
            // compare through object.Equals, which treats two NaN values as equal. Each list must
            // be null on both sides or match element by element in order, so countries [a, b] and
            // [b, a] differ, and an empty list differs from null.
            return SearchTerm == other.SearchTerm &&
                   MinDistance == other.MinDistance &&
                   MaxDistance == other.MaxDistance &&
                   MinAscended == other.MinAscended &&
                   MaxAscended == other.MaxAscended &&
                   MinEta == other.MinEta &&
                   MaxEta == other.MaxEta &&
                   MinMaxSlope == other.MinMaxSlope &&
                   MaxMaxSlope == other.MaxMaxSlope &&
                   MinAvgSlope == other.MinAvgSlope &&
                   MaxAvgSlope == other.MaxAvgSlope &&
                   Equals(MinLatitude, other.MinLatitude) &&
                   Equals(MaxLatitude, other.MaxLatitude) &&
                   Equals(MinLongitude, other.MinLongitude) &&
                   Equals(MaxLongitude, other.MaxLongitude) &&
                   (CreatedBy == null && other.CreatedBy == null ||
                    CreatedBy != null && other.CreatedBy != null && CreatedBy.SequenceEqual(other.CreatedBy)) &&
                   (Countries == null && other.Countries == null ||
                    Countries != null && other.Countries != null && Countries.SequenceEqual(other.Countries)) &&
                   (RouteTags == null && other.RouteTags == null ||
                    RouteTags != null && other.RouteTags != null && RouteTags.SequenceEqual(other.RouteTags)) &&
                   MultiLapOnly == other.MultiLapOnly &&
                   InCollectionSlug == other.InCollectionSlug &&
                   ContentSource == other.ContentSource &&
                   IncludeNonAR == other.IncludeNonAR &&
                   ExcludeRiddenRoutes == other.ExcludeRiddenRoutes &&
                   CreatedByMe == other.CreatedByMe &&
                   CreatedByFriends == other.CreatedByFriends &&
                   Limit == other.Limit &&
                   Offset == other.Offset &&
                   SortBy == other.SortBy &&
                   SortOrder == other.SortOrder;
        }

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

            // Requires an exact type match, so an instance of a derived class never equals a base
            // SearchQuery with the same values.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SearchQuery)obj);
        }

        /// <summary>
        /// Adds the same members Equals compares, in an order-sensitive way, so equal queries get
        /// equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(SearchTerm);
            hash.Add(MinDistance);
            hash.Add(MaxDistance);
            hash.Add(MinAscended);
            hash.Add(MaxAscended);
            hash.Add(MinEta);
            hash.Add(MaxEta);
            hash.Add(MinMaxSlope);
            hash.Add(MaxMaxSlope);
            hash.Add(MinAvgSlope);
            hash.Add(MaxAvgSlope);
            hash.Add(MinLatitude);
            hash.Add(MaxLatitude);
            hash.Add(MinLongitude);
            hash.Add(MaxLongitude);
            // Each list adds its count before its elements, so values cannot shift between lists.
            // CreatedBy [x] with empty Countries hashes the sequence 1, x, 0, while empty
            // CreatedBy with Countries [x] hashes 0, 1, x. A null list adds 0 like an empty one.
            // Unequal queries may share a hash, so this stays consistent with Equals.
            hash.Add(CreatedBy?.Count ?? 0);
            foreach (var createdBy in CreatedBy ?? Enumerable.Empty<string>())
            {
                hash.Add(createdBy);
            }

            hash.Add(Countries?.Count ?? 0);
            foreach (var country in Countries ?? Enumerable.Empty<string>())
            {
                hash.Add(country);
            }

            hash.Add(RouteTags?.Count ?? 0);
            foreach (var tag in RouteTags ?? Enumerable.Empty<string>())
            {
                hash.Add(tag);
            }

            hash.Add(MultiLapOnly);
            hash.Add(InCollectionSlug);
            hash.Add(ContentSource);
            hash.Add(Limit);
            hash.Add(Offset);
            hash.Add(SortBy);
            hash.Add(SortOrder);
            hash.Add(IncludeNonAR);
            hash.Add(ExcludeRiddenRoutes);
            hash.Add(CreatedByFriends);
            hash.Add(CreatedByMe);
            return hash.ToHashCode();
        }
    }
}
