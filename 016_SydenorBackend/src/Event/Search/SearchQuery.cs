/*
 * Turns an event filter and pagination into immutable search parameters, resolving the filter's
 * date mode into concrete bounds and its sort order into an "asc" or "desc" string. A second
 * constructor sets the same parameters directly, with optional arguments and defaults. Equals and
 * GetHashCode compare every field by value, authors by content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Event.Search
{
    /// <summary>
    /// Immutable search query configuration for supported event search.
    /// </summary>
    public class SearchQuery : IEquatable<SearchQuery>
    {
        private readonly DateTime? _toDateTime;
        
        public string SearchTerm { get; }
        public DateTime? FromDateTime { get; }
        public DateTime? ToDateTime => _toDateTime;
        public bool RaceOnly { get; }
        public bool GroupRideOnly { get; }
        public bool ExcludeNonOfficial { get; }
        public bool ExcludeNonJoined { get; }
        public bool SmartTrainersOnly { get; }
        public bool NonDraftingOnly { get; }
        public IReadOnlyList<string> CreatedBy { get; }
        public bool IncludeFriendsEvents { get; }
        public bool IncludeMyEvents { get; }
        public int? Offset { get; }
        public int? Limit { get; }
        public string Sort { get; }
        /// <summary>
        /// Holds "asc", "desc" or null rather than a SortOrder.
        /// </summary>
        public string Order { get; }

        public SearchQuery(EventFilterData filterData, RequestPagination pagination)
        {
            // Upcoming is checked first, then Tomorrow, then the explicit DateFrom and DateTo
            // range, where either bound may be null.
            if (filterData.Upcoming)
            {
                // Starts at the current local time, including the time of day, with no upper
                // bound, so two queries built moments apart differ in FromDateTime and are not
                // equal.
                FromDateTime = DateTime.Now;
                _toDateTime = null;
            }
            else if (filterData.Tomorrow)
            {
                // Covers the whole next local day: from midnight one day ahead to one tick before
                // midnight two days ahead, so the upper bound stays inside that day.
                var now = DateTime.Today;
                FromDateTime = now.AddDays(1);
                _toDateTime = now.AddDays(2).AddTicks(-1);
            }
            else
            {
                // WithDate has already swapped these if both were set in the wrong order.
                FromDateTime = filterData.DateFrom;
                _toDateTime = filterData.DateTo;
            }

            SearchTerm = filterData.SearchedText;

            RaceOnly = filterData.RaceOnly;
            GroupRideOnly = filterData.GroupRideOnly;
            ExcludeNonOfficial = filterData.ExcludeNonOfficial;
            ExcludeNonJoined = filterData.ExcludeNonJoined;
            SmartTrainersOnly = filterData.SmartTrainersOnly;
            NonDraftingOnly = filterData.NonDraftingOnly;

            // The author list is shared with the filter, not copied.
            CreatedBy = filterData.CreatedBy;
            IncludeFriendsEvents = filterData.IncludeFriendsEvents;
            IncludeMyEvents = filterData.IncludeMyEvents;

            // Offset and Limit are taken as given; this constructor applies no defaults.
            Offset = pagination.Offset;
            Limit = pagination.Limit;
            Sort = filterData.SortBy;
            // Any SortOrder value other than these two gives a null Order.
            Order = filterData.SortOrder switch
            {
                SortOrder.Ascending => "asc",
                SortOrder.Descending => "desc",
                _ => null
            };
        }
        
        /// <summary>
        /// Every argument is optional; omitted values give null text, dates and authors, false
        /// flags and no sort key.
        /// </summary>
        public SearchQuery(
            string searchTerm = null,
            DateTime? fromDateTime = null,
            DateTime? toDateTime = null,
            bool raceOnly = false,
            bool groupRideOnly = false,
            bool excludeNonOfficial = false,
            bool excludeNonJoined = false,
            bool smartTrainersOnly = false,
            bool nonDraftingOnly = false,
            IReadOnlyList<string> createdBy = null,
            bool includeFriendsEvents = false,
            bool includeMyEvents = false,
            int? offset = null,
            int? limit = null,
            string sort = null,
            SortOrder? order = null)
        {
            SearchTerm = searchTerm;
            FromDateTime = fromDateTime;
            _toDateTime = toDateTime;
            RaceOnly = raceOnly;
            GroupRideOnly = groupRideOnly;
            ExcludeNonOfficial = excludeNonOfficial;
            ExcludeNonJoined = excludeNonJoined;
            SmartTrainersOnly = smartTrainersOnly;
            NonDraftingOnly = nonDraftingOnly;
            CreatedBy = createdBy;
            IncludeFriendsEvents = includeFriendsEvents;
            IncludeMyEvents = includeMyEvents;
            // Missing paging values default to an offset of 0 and a limit of 48, so this
            // constructor never leaves Offset or Limit null.
            Offset = offset ?? 0;
            Limit = limit ?? 48;
            Sort = sort;
            // A null order falls to the discard case and gives a null Order.
            Order = order switch
            {
                SortOrder.Ascending => "asc",
                SortOrder.Descending => "desc",
                _ => null
            };
        }

        /// <summary>
        /// Authors match when both lists are the same instance or hold equal items in the same
        /// order; null equals only null, so a null list and an empty one differ.
        /// </summary>
        public bool Equals(SearchQuery other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return SearchTerm == other.SearchTerm &&
                   FromDateTime == other.FromDateTime &&
                   _toDateTime == other._toDateTime &&
                   RaceOnly == other.RaceOnly &&
                   GroupRideOnly == other.GroupRideOnly &&
                   ExcludeNonOfficial == other.ExcludeNonOfficial &&
                   ExcludeNonJoined == other.ExcludeNonJoined &&
                   SmartTrainersOnly == other.SmartTrainersOnly &&
                   NonDraftingOnly == other.NonDraftingOnly &&
                   (ReferenceEquals(CreatedBy, other.CreatedBy) || 
                    (CreatedBy != null && other.CreatedBy != null && CreatedBy.SequenceEqual(other.CreatedBy))) &&
                   IncludeFriendsEvents == other.IncludeFriendsEvents &&
                   IncludeMyEvents == other.IncludeMyEvents &&
                   Offset == other.Offset &&
                   Limit == other.Limit &&
                   Sort == other.Sort &&
                   Order == other.Order;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The types must match exactly, so an instance of a type derived from SearchQuery
            // never equals a plain one.
            if (obj.GetType() != GetType()) return false;
            return Equals((SearchQuery)obj);
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(SearchTerm);
            hash.Add(FromDateTime);
            hash.Add(_toDateTime);
            hash.Add(RaceOnly);
            hash.Add(GroupRideOnly);
            hash.Add(ExcludeNonOfficial);
            hash.Add(ExcludeNonJoined);
            hash.Add(SmartTrainersOnly);
            hash.Add(NonDraftingOnly);
            
            // Authors are added in order; a null list adds nothing, just like an empty one, so
            // those two hash the same while Equals still tells them apart.
            foreach (var creator in CreatedBy ?? Enumerable.Empty<string>())
                hash.Add(creator);
            
            hash.Add(IncludeFriendsEvents);
            hash.Add(IncludeMyEvents);
            hash.Add(Offset);
            hash.Add(Limit);
            hash.Add(Sort);
            hash.Add(Order);
            return hash.ToHashCode();
        }
    }
}
