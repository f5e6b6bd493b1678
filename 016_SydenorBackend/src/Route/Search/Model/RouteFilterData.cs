/*
 * An immutable set of route search criteria: numeric ranges, free text, tag/country/author lists,
 * route-source flags and a sort key with its order. Each change goes through a With* method, which
 * passes every current value into the private constructor and returns a new instance, so callers
 * must use the returned value. The constructor turns null text and null lists into empty ones, and
 * the With* methods copy each list with ToList, so a new instance never shares a list object with
 * the one it was made from. Equality and hashing compare every member, lists by element order. The
 * ISearchFilterData members forward to the same With* methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.Route.Search.Model {
    public readonly partial struct RouteFilterData : ISearchFilterData, IEquatable<ISearchFilterData>, IEquatable<RouteFilterData> {
        /// <summary>
        /// Each range is an optional lower and upper bound, and null on either side leaves that
        /// side open. The struct only stores the pair and never checks that Min is at most Max.
        /// </summary>
        public (int? Min, int? Max) Distance { get; }
        public (int? Min, int? Max) Ascended { get; }
        public (int? Min, int? Max) MaxSlope { get; }
        public (int? Min, int? Max) AvgSlope { get; }

        /// <summary>
        /// After the constructor this is never null, because a null argument becomes string.Empty.
        /// </summary>
        public string SearchedText { get; }
        /// <summary>
        /// After the constructor this and the two lists below are never null, only possibly empty.
        /// A default(RouteFilterData) skips the constructor and holds nulls, which is why Equals
        /// and GetHashCode still handle null.
        /// </summary>
        public IReadOnlyList<string> SelectedTags { get; }
        public IReadOnlyList<MPCommon.Messages.CountryIso3166> Countries { get; }
        public IReadOnlyList<string> Authors { get; }

        public bool CreatedByFriends { get; }
        public bool CreatedByMe { get; }
        public bool IncludeCommunityRoutes { get; }
        public bool IncludeNonArRoutes { get; }
        public bool ExcludeRiddenRoutes { get; }

        /// <summary>
        /// Unlike SearchedText, this may stay null, and null is the unsorted state that
        /// DefaultState uses.
        /// </summary>
        public string SortBy { get; }
        public SortOrder SortOrder { get; }

        /// <summary>
        /// A new instance on every access: no ranges, empty text and lists, all flags false, no
        /// sort key, descending order.
        /// </summary>
        public static RouteFilterData DefaultState => new RouteFilterData(
            (null, null), (null, null), (null, null), (null, null),
            null, null, null, null, false, false, false, false, false,
            null, SortOrder.Descending);

        /// <summary>
        /// True only if every member matches DefaultState. Setting only a sort key, or choosing
        /// ascending order, makes this false.
        /// </summary>
        public bool IsDefault => Equals(DefaultState);

        /// <summary>
        /// Holds exactly one author and turns community routes on while leaving IncludeNonArRoutes
        /// false. WithCommunityRoutes is not used here, so non-AR routes are not pulled in.
        /// </summary>
        public static RouteFilterData DefaultAuthorSearch (string authorFirebaseUid) => new RouteFilterData (
            (null, null), (null, null), (null, null), (null, null),
            null, null, null, new List<string> {authorFirebaseUid}, false, false, true, false, false,
            null, SortOrder.Descending);

        /// <summary>
        /// The only constructor. Private, so instances come from DefaultState, DefaultAuthorSearch
        /// or the With* methods.
        /// </summary>
        private RouteFilterData(
            (int? Min, int? Max) distance,
            (int? Min, int? Max) ascended,
            (int? Min, int? Max) maxSlope,
            (int? Min, int? Max) avgSlope,
            string searchedText = null,
            List<string> selectedTags = null,
            List<MPCommon.Messages.CountryIso3166> countries = null,
            List<string> authors = null,
            bool createdByFriends = false,
            bool createdByMe = false,
            bool includeCommunityRoutes = false,
            bool includeNonArRoutes = false,
            bool excludeRiddenRoutes = false,
            string sortBy = null,
            SortOrder sortOrder = SortOrder.Descending) {
            Distance = (distance.Min, distance.Max);
            Ascended = (ascended.Min, ascended.Max);
            MaxSlope = (maxSlope.Min, maxSlope.Max);
            AvgSlope = (avgSlope.Min, avgSlope.Max);
            // The empty-string and empty-list fallbacks are what let DefaultState compare equal to
            // a filter whose text and lists were cleared.
            SearchedText = searchedText ?? string.Empty;
            SelectedTags = selectedTags ?? new List<string>();
            Countries = countries ?? new List<MPCommon.Messages.CountryIso3166>();
            Authors = authors ?? new List<string>();
            CreatedByFriends = createdByFriends;
            CreatedByMe = createdByMe;
            IncludeCommunityRoutes = includeCommunityRoutes;
            IncludeNonArRoutes = includeNonArRoutes;
            ExcludeRiddenRoutes = excludeRiddenRoutes;
            SortBy = sortBy;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// Only the text changes. Passing null stores an empty string.
        /// </summary>
        public RouteFilterData WithSearchedText(string searchedText) {
            return new RouteFilterData(
                Distance, Ascended, MaxSlope, AvgSlope, searchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, IncludeCommunityRoutes, IncludeNonArRoutes, ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        public RouteFilterData WithCommunityRoutes(
            bool includeCommunityRoutes,
            bool alsoIncludeNonArRoutes = true) {
            // Non-AR routes can only be switched on here, never off. For example, with
            // IncludeNonArRoutes false, (true, true) gives true, (true, false) keeps false and
            // (false, any) keeps false. With IncludeNonArRoutes already true, the result stays
            // true whatever is passed.
            return new RouteFilterData(
                Distance, Ascended, MaxSlope, AvgSlope, SearchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, includeCommunityRoutes,
                IncludeNonArRoutes || (includeCommunityRoutes && alsoIncludeNonArRoutes), ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        public RouteFilterData WithSort(
            string sortBy,
            SortOrder sortOrder) {
            return new RouteFilterData(
                Distance, Ascended, MaxSlope, AvgSlope, SearchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, IncludeCommunityRoutes, IncludeNonArRoutes, ExcludeRiddenRoutes,
                sortBy, sortOrder);
        }

        /// <summary>
        /// A null argument keeps the current value, so any subset can change in one call. A list
        /// cannot be cleared by passing null. Pass an empty sequence instead. Ranges, text and sort
        /// always carry over.
        /// </summary>
        public RouteFilterData With(
            bool? createdByFriends = default,
            bool? createdByMe = default,
            bool? includeCommunityRoutes = default,
            bool? includeNonArRoutes = default,
            bool? excludeRiddenRoutes = default,
            IEnumerable<string> tags = null,
            IEnumerable<MPCommon.Messages.CountryIso3166> countries = null,
            IEnumerable<string> authors = null) {
            // Each given sequence is copied into a new list, so later changes to the caller's
            // collection do not reach this filter.
            return new RouteFilterData(
                Distance, Ascended, MaxSlope, AvgSlope, SearchedText,
                tags?.ToList() ?? SelectedTags?.ToList(),
                countries?.ToList() ?? Countries?.ToList(),
                authors?.ToList() ?? Authors?.ToList(),
                createdByFriends ?? CreatedByFriends,
                createdByMe ?? CreatedByMe,
                includeCommunityRoutes ?? IncludeCommunityRoutes,
                includeNonArRoutes ?? IncludeNonArRoutes,
                excludeRiddenRoutes ?? ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        /// <summary>
        /// Null for either bound opens that side. The other range setters below follow the same
        /// pattern.
        /// </summary>
        public RouteFilterData WithDistance(int? min, int? max) {
            return new RouteFilterData(
                (min, max), Ascended, MaxSlope, AvgSlope, SearchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, IncludeCommunityRoutes, IncludeNonArRoutes, ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        public RouteFilterData WithAscended(int? min, int? max) {
            return new RouteFilterData(
                Distance, (min, max), MaxSlope, AvgSlope, SearchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, IncludeCommunityRoutes, IncludeNonArRoutes, ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        public RouteFilterData WithMaxSlope(int? min, int? max) {
            return new RouteFilterData(
                Distance, Ascended, (min, max), AvgSlope, SearchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, IncludeCommunityRoutes, IncludeNonArRoutes, ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        public RouteFilterData WithAvgSlope(int? min, int? max) {
            return new RouteFilterData(
                Distance, Ascended, MaxSlope, (min, max), SearchedText,
                SelectedTags?.ToList(),
                Countries?.ToList(),
                Authors?.ToList(),
                CreatedByFriends, CreatedByMe, IncludeCommunityRoutes, IncludeNonArRoutes, ExcludeRiddenRoutes,
                SortBy, SortOrder);
        }

        public bool AffectsSlope => AffectsSlopeMax || AffectsSlopeAvg;
        public bool ShouldDisableTerrainTags => AffectsAscend;

        /// <summary>
        /// Goes through Equals(RouteFilterData), so the operators and Equals never disagree.
        /// </summary>
        public static bool operator ==(RouteFilterData left, RouteFilterData right) {
            return left.Equals(right);
        }

        public static bool operator !=(RouteFilterData left, RouteFilterData right) {
            return !(left == right);
        }

        /// <summary>
        /// Ranges compare by value, so (null, 5) and (0, 5) differ. Lists must match element by
        /// element in order, so tags ["a","b"] and ["b","a"] are unequal. A null list matches only
        /// another null list, so a default(RouteFilterData) is not equal to DefaultState, which
        /// holds empty lists.
        /// </summary>
        public bool Equals(RouteFilterData other) {
            return Distance.Equals(other.Distance)
                   && Ascended.Equals(other.Ascended)
                   && MaxSlope.Equals(other.MaxSlope)
                   && AvgSlope.Equals(other.AvgSlope)
                   && SearchedText == other.SearchedText
                   && ((SelectedTags != null && other.SelectedTags != null && SelectedTags.SequenceEqual(other.SelectedTags))
                      || (SelectedTags == null && other.SelectedTags == null))
                   && ((Countries != null && other.Countries != null && Countries.SequenceEqual(other.Countries))
                      || (Countries == null && other.Countries == null))
                   && ((Authors != null && other.Authors != null && Authors.SequenceEqual(other.Authors))
                      || (Authors == null && other.Authors == null))
                   && CreatedByFriends == other.CreatedByFriends
                   && CreatedByMe == other.CreatedByMe
                   && IncludeCommunityRoutes == other.IncludeCommunityRoutes
                   && IncludeNonArRoutes == other.IncludeNonArRoutes
                   && ExcludeRiddenRoutes == other.ExcludeRiddenRoutes
                   && SortBy == other.SortBy
                   && SortOrder == other.SortOrder;
        }

        /// <summary>
        /// A boxed RouteFilterData compares by value, and any other type gives false.
        /// </summary>
        public override bool Equals(object obj) {
            return obj is RouteFilterData filter && Equals(filter);
        }

        /// <summary>
        /// Covers the same members as Equals, so equal filters get equal hashes.
        /// </summary>
        public override int GetHashCode() {
            var hash = new HashCode();
            hash.Add(Distance);
            hash.Add(Ascended);
            hash.Add(MaxSlope);
            hash.Add(AvgSlope);
            hash.Add(SearchedText);
            // Adding elements one at a time in order matches the order-sensitive SequenceEqual. A
            // null list adds nothing, the same as an empty one.
            foreach (var tag in SelectedTags ?? Enumerable.Empty<string>()) {
                hash.Add(tag);
            }

            foreach (var country in Countries ?? Enumerable.Empty<MPCommon.Messages.CountryIso3166>()) {
                hash.Add(country);
            }

            foreach (var author in Authors ?? Enumerable.Empty<string>()) {
                hash.Add(author);
            }

            hash.Add(CreatedByFriends);
            hash.Add(CreatedByMe);
            hash.Add(IncludeCommunityRoutes);
            hash.Add(IncludeNonArRoutes);
            hash.Add(ExcludeRiddenRoutes);
            hash.Add(SortBy);
            hash.Add(SortOrder);
            return hash.ToHashCode();
        }

        /// <summary>
        /// For the shared search interface, an "extended" search is one that includes community
        /// routes. CanBeExtended is always its opposite.
        /// </summary>
        bool ISearchFilterData.IsExtended => IncludeCommunityRoutes;
        bool ISearchFilterData.CanBeExtended => !IncludeCommunityRoutes;

        /// <summary>
        /// Calls WithCommunityRoutes(true) with its default second argument, so extending also
        /// switches non-AR routes on.
        /// </summary>
        public ISearchFilterData Extend() {
            return WithCommunityRoutes(true);
        }

        public ISearchFilterData SetSort(string sortKey, SortOrder sortOrder) {
            return WithSort(sortKey, sortOrder);
        }

        public ISearchFilterData SetSearchedText(string text) {
            return WithSearchedText(text);
        }

        /// <summary>
        /// Matches only another RouteFilterData with equal members. Any other ISearchFilterData
        /// gives false.
        /// </summary>
        bool IEquatable<ISearchFilterData>.Equals(ISearchFilterData other) {
            return other is RouteFilterData filter && Equals(filter);
        }
    }
}
