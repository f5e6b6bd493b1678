/*
 * Holds an immutable group search filter: text, access level, three multi-select lists, a
 * recruiting flag and a country. Each With method returns a new filter with one field replaced.
 * Equality and hashing treat a null list like an empty one and compare lists in order, which lets
 * IsDefault recognise a cleared filter. The sorting and tag members of ISearchFilterData return
 * fixed values, so those parts of the interface leave the filter unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using MPCommon.Messages;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.Social.Search.Model
{
    public readonly struct SocialSearchFilter : ISearchFilterData, IEquatable<ISearchFilterData>, IEquatable<SocialSearchFilter>
    {
        public string SearchedText { get; }
        public GroupAccessLevel? AccessLevel { get; }
        public IReadOnlyList<GroupFocusType> FocusTypes { get; }
        public IReadOnlyList<GroupAvgRidingTimeType> AvgRidingTimeTypes { get; }
        public IReadOnlyList<GroupAvgWattsPerKgType> AvgWattsPerKgTypes { get; }
        public bool IsRecruiting { get; }
        public CountryIso3166 Country { get; }

        /// <summary>
        /// Empty text, no access level, null lists, not recruiting and no country. A filter with
        /// all lists empty also counts as default, but one with null text does not, because null
        /// and "" differ under ==.
        /// </summary>
        public static SocialSearchFilter DefaultState => new SocialSearchFilter(string.Empty, null, null, null, null, false, null);
        public bool IsDefault => Equals(DefaultState);

        /// <summary>
        /// The lists are stored as passed, not copied, so a caller that later changes its List will
        /// see the change through the read-only properties.
        /// </summary>
        public SocialSearchFilter(string searchedText, 
            List<GroupFocusType> focusTypes, GroupAccessLevel? accessLevel, 
            List<GroupAvgRidingTimeType> avgRidingTimeTypes, List<GroupAvgWattsPerKgType> avgWattsPerKgTypes, 
            bool isRecruiting, CountryIso3166 country)
        {
            SearchedText = searchedText;
            FocusTypes = focusTypes;
            AccessLevel = accessLevel;
            AvgRidingTimeTypes = avgRidingTimeTypes;
            AvgWattsPerKgTypes = avgWattsPerKgTypes;
            IsRecruiting = isRecruiting;
            Country = country;
        }

        /// <summary>
        /// The untouched lists are copied with ToList, while the list passed in is stored as given.
        /// Each call therefore yields a filter that shares no list with the source filter.
        /// </summary>
        public SocialSearchFilter WithFocus(List<GroupFocusType> focusTypes) => new SocialSearchFilter(SearchedText, focusTypes, AccessLevel, AvgRidingTimeTypes?.ToList(), AvgWattsPerKgTypes?.ToList(), IsRecruiting, Country);
        public SocialSearchFilter WithAccessLevel(GroupAccessLevel? accessLevel) => new SocialSearchFilter(SearchedText, FocusTypes?.ToList(), accessLevel, AvgRidingTimeTypes?.ToList(), AvgWattsPerKgTypes?.ToList(), IsRecruiting, Country);
        public SocialSearchFilter WithAvgRidingTime(List<GroupAvgRidingTimeType> avgRidingTimeTypes) => new SocialSearchFilter(SearchedText, FocusTypes?.ToList(), AccessLevel, avgRidingTimeTypes, AvgWattsPerKgTypes?.ToList(), IsRecruiting, Country);
        public SocialSearchFilter WithAvgWattsPerKg(List<GroupAvgWattsPerKgType> avgWattsPerKgTypes) => new SocialSearchFilter(SearchedText, FocusTypes?.ToList(), AccessLevel, AvgRidingTimeTypes?.ToList(), avgWattsPerKgTypes, IsRecruiting, Country);
        public SocialSearchFilter WithIsRecruiting(bool isRecruiting) => new SocialSearchFilter(SearchedText, FocusTypes?.ToList(), AccessLevel, AvgRidingTimeTypes?.ToList(), AvgWattsPerKgTypes?.ToList(), isRecruiting, Country);
        public SocialSearchFilter WithCountry(CountryIso3166 country) => new SocialSearchFilter(SearchedText, FocusTypes?.ToList(), AccessLevel, AvgRidingTimeTypes?.ToList(), AvgWattsPerKgTypes?.ToList(), IsRecruiting, country);
        
        
        /// <summary>
        /// SelectedTags is a fresh empty list on each read. SortBy is always empty and SortOrder is
        /// always Descending.
        /// </summary>
        IReadOnlyList<string> ISearchFilterData.SelectedTags => new List<string>();
        string ISearchFilterData.SortBy => string.Empty;
        SortOrder ISearchFilterData.SortOrder => SortOrder.Descending;
        /// <summary>
        /// Only a boxed SocialSearchFilter can be equal. Any other object, including null, returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SocialSearchFilter other)) return false;
            return Equals(other);
        }

        /// <summary>
        /// Lists are compared by SequenceEqual, so order matters: [A, B] does not equal [B, A],
        /// while null equals an empty list. Text is compared with string ==, which is ordinal and
        /// case-sensitive.
        /// </summary>
        public bool Equals(SocialSearchFilter other)
        {
            return SearchedText == other.SearchedText &&
                   (FocusTypes ?? Enumerable.Empty<GroupFocusType>()).SequenceEqual(other.FocusTypes ?? Enumerable.Empty<GroupFocusType>()) &&
                   AccessLevel == other.AccessLevel &&
                   (AvgRidingTimeTypes ?? Enumerable.Empty<GroupAvgRidingTimeType>()).SequenceEqual(other.AvgRidingTimeTypes ?? Enumerable.Empty<GroupAvgRidingTimeType>()) &&
                   (AvgWattsPerKgTypes ?? Enumerable.Empty<GroupAvgWattsPerKgType>()).SequenceEqual(other.AvgWattsPerKgTypes ?? Enumerable.Empty<GroupAvgWattsPerKgType>()) &&
                   IsRecruiting == other.IsRecruiting &&
                   Country == other.Country;
        }

        /// <summary>
        /// Another ISearchFilterData implementation never equals this filter, even when its values
        /// match.
        /// </summary>
        bool IEquatable<ISearchFilterData>.Equals(ISearchFilterData other)
        {
            if (!(other is SocialSearchFilter filter)) return false;
            return Equals(filter);
        }

        /// <summary>
        /// Mirrors Equals. Null lists add nothing, just as empty ones do, and items are added in
        /// list order, so filters that compare equal also hash equal.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(SearchedText);
            hash.Add(AccessLevel);
            hash.Add(IsRecruiting);
            hash.Add(Country);

            foreach (var item in FocusTypes ?? Enumerable.Empty<GroupFocusType>())
                hash.Add(item);
            foreach (var item in AvgRidingTimeTypes ?? Enumerable.Empty<GroupAvgRidingTimeType>())
                hash.Add(item);
            foreach (var item in AvgWattsPerKgTypes ?? Enumerable.Empty<GroupAvgWattsPerKgType>())
                hash.Add(item);

            return hash.ToHashCode();
        }

        public static bool operator ==(SocialSearchFilter left, SocialSearchFilter right) => left.Equals(right);
        public static bool operator !=(SocialSearchFilter left, SocialSearchFilter right) => !(left == right);
        
        /// <summary>
        /// Returns an updated copy of filterList and leaves the input unchanged. Example: with [A]
        /// and B selected the result is [A, B]. With [A] and A deselected the list empties and null
        /// is returned. Selecting a value that is already present, or deselecting one that is
        /// absent, returns an unchanged copy; a null input in that case yields a new empty list.
        /// </summary>
        public List<T> GetFilterListValue<T>(List<T> filterList, T value, bool buttonSelected)
        {
            var list = filterList?.ToList() ?? new List<T>();

            if (buttonSelected && !list.Contains(value))
            {
                list.Add(value);
            }
            else if (!buttonSelected && list.Contains(value))
            {
                list.Remove(value);
                
                // Emptying the list collapses it to null, the same shape DefaultState uses for its
                // lists.
                if (list.Count == 0)
                    list = null;
            }

            return list;
        }
        
        /// <summary>
        /// Extend and SetSort return this filter as it is, so sort keys and sort orders are
        /// ignored. SetSearchedText builds a copy with only the text replaced and the lists copied.
        /// </summary>
        ISearchFilterData ISearchFilterData.Extend() => this;
        ISearchFilterData ISearchFilterData.SetSearchedText(string text) => new SocialSearchFilter(text, FocusTypes?.ToList(), AccessLevel, AvgRidingTimeTypes?.ToList(), AvgWattsPerKgTypes?.ToList(), IsRecruiting, Country);
        ISearchFilterData ISearchFilterData.SetSort(string sortKey, SortOrder sortOrder) => this;
    }
}
