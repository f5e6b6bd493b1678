/*
 * Holds the event search filter as an immutable value: text, date window, type and property
 * toggles, authors and sort. Values come from DefaultState or DefaultAuthorSearch and change only
 * through With, WithDate and WithAuthors, each returning a new copy with the other fields carried
 * over. The ISearchFilterData members go through With. Equality compares every field, authors by
 * content, and IsDefault relies on it. SearchQuery reads this value to build its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.Event.Search.Model
{
    public readonly partial struct EventFilterData : ISearchFilterData, IEquatable<ISearchFilterData>, IEquatable<EventFilterData>
    {
        public string SearchedText { get; }
        /// <summary>
        /// Upcoming and Tomorrow pick a date mode that SearchQuery checks before DateFrom and
        /// DateTo: Upcoming wins over Tomorrow, and the explicit range applies only when both are
        /// false.
        /// </summary>
        public bool Upcoming { get; }
        public bool Tomorrow { get; }
        public DateTime? DateFrom { get; }
        public DateTime? DateTo { get; }
        public bool RaceOnly { get; }
        public bool GroupRideOnly { get; }
        public bool ExcludeNonOfficial { get; }
        public bool ExcludeNonJoined { get; }
        public bool SmartTrainersOnly { get; }
        public bool NonDraftingOnly { get; }
        public IReadOnlyList<string> CreatedBy { get; }
        public bool IncludeFriendsEvents { get; }
        public bool IncludeMyEvents { get; }
        public string SortBy { get; }
        public SortOrder SortOrder { get; }

        public EventFilterData(string searchedText, DateTime? dateFrom, DateTime? dateTo, bool upcoming, bool tomorrow,
            bool raceOnly, bool groupRideOnly, bool excludeNonOfficial, bool excludeNonJoined, bool smartTrainersOnly,
            bool nonDraftingOnly, IReadOnlyList<string> createdBy, bool includeFriendsEvents, bool includeMyEvents,
            string sortBy, SortOrder sortOrder)
        {
            SearchedText = searchedText;
            DateFrom = dateFrom;
            DateTo = dateTo;
            Upcoming = upcoming;
            Tomorrow = tomorrow;
            RaceOnly = raceOnly;
            GroupRideOnly = groupRideOnly;
            ExcludeNonOfficial = excludeNonOfficial;
            ExcludeNonJoined = excludeNonJoined;
            SmartTrainersOnly = smartTrainersOnly;
            NonDraftingOnly = nonDraftingOnly;
            // Null becomes an empty list, as RouteFilterData does with its authors: the filter bar
            // and panel list the authors without a null check.
            CreatedBy = createdBy ?? new List<string>();
            IncludeFriendsEvents = includeFriendsEvents;
            IncludeMyEvents = includeMyEvents;
            SortBy = sortBy;
            SortOrder = sortOrder;
        }
        /// <summary>
        /// A new value is built on each read: upcoming events, empty text, no sort key, ascending;
        /// the constructor turns the null authors into an empty list.
        /// </summary>
        public static EventFilterData DefaultState => new (
            searchedText: string.Empty,
            dateFrom: null,
            dateTo: null,
            upcoming: true,
            tomorrow: false,
            raceOnly: false,
            groupRideOnly: false,
            excludeNonOfficial: false,
            excludeNonJoined: false,
            smartTrainersOnly: false,
            nonDraftingOnly: false,
            createdBy: null,
            includeFriendsEvents: false,
            includeMyEvents: false,
            sortBy: null,
            sortOrder: SortOrder.Ascending);
        
        /// <summary>
        /// A filter whose toggles were set and then set back counts as default again:
        /// With(raceOnly: true).With(raceOnly: false) on DefaultState gives true. A
        /// default(EventFilterData) does not, because its Upcoming is false and its CreatedBy is
        /// null.
        /// </summary>
        public bool IsDefault => Equals(DefaultState);
        

        /// <summary>
        /// Only an explicit DateFrom or DateTo counts; the Upcoming or Tomorrow mode alone gives
        /// false.
        /// </summary>
        public bool AffectsDate => DateFrom.HasValue || DateTo.HasValue;

        /// <summary>
        /// Returns a new empty list on each read, so this filter reports no tags.
        /// </summary>
        public IReadOnlyList<string> SelectedTags => new List<string>();
        
        /// <summary>
        /// Matches DefaultState except that CreatedBy holds the one given author, so IsDefault is
        /// false for it; a null id gives a list with one null entry.
        /// </summary>
        public static EventFilterData DefaultAuthorSearch(string authorFirebaseUid) => new (
            searchedText: string.Empty,
            dateFrom: null,
            dateTo: null,
            upcoming: true,
            tomorrow: false,
            raceOnly: false,
            groupRideOnly: false,
            excludeNonOfficial: false,
            excludeNonJoined: false,
            smartTrainersOnly: false,
            nonDraftingOnly: false,
            createdBy: new List<string> { authorFirebaseUid },
            includeFriendsEvents: false,
            includeMyEvents: false,
            sortBy: null,
            sortOrder: SortOrder.Ascending);
        
        /// <summary>
        /// A null argument keeps the current value, so text or a sort key cannot be reset to null
        /// here; an empty string clears the text. Dates, date modes and author settings are carried
        /// over unchanged.
        /// </summary>
        public EventFilterData With(
            string searchedText = null,
            IEnumerable<string> tags = null,
            bool? raceOnly = null,
            bool? groupRideOnly = null,
            bool? excludeNonOfficial = null,
            bool? excludeNonJoined = null,
            bool? smartTrainersOnly = null,
            bool? nonDraftingOnly = null,
            string sortBy = null,
            SortOrder? sortOrder = null)
        => new (
            searchedText ?? SearchedText,
            DateFrom,
            DateTo,
            Upcoming,
            Tomorrow,
            raceOnly ?? RaceOnly,
            groupRideOnly ?? GroupRideOnly,
            excludeNonOfficial ?? ExcludeNonOfficial,
            excludeNonJoined ?? ExcludeNonJoined,
            smartTrainersOnly ?? SmartTrainersOnly,
            nonDraftingOnly ?? NonDraftingOnly,
            CreatedBy,
            IncludeFriendsEvents,
            IncludeMyEvents,
            sortBy ?? SortBy,
            sortOrder ?? SortOrder);

        /// <summary>
        /// Unlike With, an omitted dateFrom or dateTo clears that bound, while a null upcoming or
        /// tomorrow keeps its current value.
        /// </summary>
        public EventFilterData WithDate(
            DateTime? dateFrom = null,
            DateTime? dateTo = null,
            bool? upcoming = null,
            bool? tomorrow = null)
        {
            // Bounds given in the wrong order are swapped, so today+5 and today+2 become today+2
            // and today+5.
            if (dateFrom.HasValue && dateTo.HasValue && dateFrom > dateTo)
                (dateFrom, dateTo) = (dateTo, dateFrom);
            
            return new EventFilterData(
                SearchedText, 
                dateFrom, 
                dateTo, 
                upcoming ?? Upcoming, 
                tomorrow ?? Tomorrow, 
                RaceOnly, 
                GroupRideOnly, 
                ExcludeNonOfficial, 
                ExcludeNonJoined, 
                SmartTrainersOnly, 
                NonDraftingOnly, 
                CreatedBy, 
                IncludeFriendsEvents, 
                IncludeMyEvents,
                SortBy,
                SortOrder);
        }
        
        /// <summary>
        /// The authors are copied with ToList, so later changes to the caller's sequence do not
        /// reach the filter; null keeps the current list, and an empty sequence clears it.
        /// </summary>
        public EventFilterData WithAuthors(IEnumerable<string> authors = null, bool? includeFriendsEvents = null, bool? includeMyEvents = null)
            => new (
                searchedText: SearchedText,
                dateFrom: DateFrom,
                dateTo: DateTo,
                upcoming: Upcoming,
                tomorrow: Tomorrow,
                raceOnly: RaceOnly,
                groupRideOnly: GroupRideOnly,
                excludeNonOfficial: ExcludeNonOfficial,
                excludeNonJoined: ExcludeNonJoined,
                smartTrainersOnly: SmartTrainersOnly,
                nonDraftingOnly: NonDraftingOnly,
                authors?.ToList() ?? CreatedBy,
                includeFriendsEvents ?? IncludeFriendsEvents,
                includeMyEvents ?? IncludeMyEvents,
                SortBy,
                SortOrder);
        
        
        /// <summary>
        /// Returns a copy equal to this one, boxed as ISearchFilterData; the author list is shared
        /// with it.
        /// </summary>
        public ISearchFilterData Extend() => With();

        /// <summary>
        /// A null sortKey keeps the current key, because With ignores nulls.
        /// </summary>
        public ISearchFilterData SetSort(string sortKey, SortOrder sortOrder) => With(sortBy: sortKey, sortOrder: sortOrder);

        public ISearchFilterData SetSearchedText(string text) => With(searchedText: text);

        public bool Equals(EventFilterData other)
        {
            // CreatedBy is compared by content here, and the hash also uses its content, so
            // equal filters with separate list instances hash the same.
            return SearchedText == other.SearchedText && DateFrom == other.DateFrom && DateTo == other.DateTo && Upcoming == other.Upcoming && Tomorrow == other.Tomorrow && RaceOnly == other.RaceOnly && GroupRideOnly == other.GroupRideOnly && ExcludeNonOfficial == other.ExcludeNonOfficial && ExcludeNonJoined == other.ExcludeNonJoined && SmartTrainersOnly == other.SmartTrainersOnly && NonDraftingOnly == other.NonDraftingOnly && (ReferenceEquals(CreatedBy, other.CreatedBy) || (CreatedBy != null && other.CreatedBy != null && CreatedBy.SequenceEqual(other.CreatedBy))) && IncludeFriendsEvents == other.IncludeFriendsEvents && IncludeMyEvents == other.IncludeMyEvents && SortBy == other.SortBy && SortOrder == other.SortOrder;
        }

        public override bool Equals(object obj)
        {
            return obj is EventFilterData other && Equals(other);
        }
        
        /// <summary>
        /// Another ISearchFilterData implementation is never equal to this one.
        /// </summary>
        bool IEquatable<ISearchFilterData>.Equals(ISearchFilterData other)
            => other is EventFilterData casted && Equals(casted);
        
        /// <summary>
        /// HashCode.Combine takes at most eight values, so the flags and authors are grouped first.
        /// Authors are folded in order from a seed of 17, matching the order-sensitive
        /// SequenceEqual; a null list hashes as 0 and an empty one as 17.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(SearchedText, 
            SortBy, 
            SortOrder,
            DateFrom, 
            DateTo,
            RaceOnly,
            HashCode.Combine(GroupRideOnly, Upcoming, Tomorrow, ExcludeNonOfficial, ExcludeNonJoined, SmartTrainersOnly),
            HashCode.Combine(NonDraftingOnly, CreatedBy?.Aggregate(17, (h, a) => HashCode.Combine(h, a)) ?? 0, IncludeFriendsEvents, IncludeMyEvents));
        
        public static bool operator ==(EventFilterData left, EventFilterData right) => left.Equals(right);

        public static bool operator !=(EventFilterData left, EventFilterData right) => !(left == right);
    }
}
