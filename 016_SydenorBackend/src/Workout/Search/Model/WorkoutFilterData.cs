/*
 * Immutable workout search filter holding duration bounds, which SearchQuery multiplies by 60,
 * plus the searched text, selected tags and a public-scope flag. Through ISearchFilterData,
 * extending a search means switching AllPublic on, and sort requests are ignored. The With methods
 * return new values with a copied tag list. Equality compares tags by order, and IsDefault
 * compares against a state with no bounds, empty text, an empty tag list and AllPublic off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.Workout.Search.Model
{
    public readonly partial struct WorkoutFilterData : ISearchFilterData, IEquatable<WorkoutFilterData>
    {
        /// <summary>
        /// Built fresh on each read, so callers never share this tag list. The text is "", not
        /// null, so a filter whose text is null is not default.
        /// </summary>
        public static WorkoutFilterData DefaultState => new WorkoutFilterData(
            null, 
            null, 
            "", 
            new List<string>(), 
            false);

        public (int? Min, int? Max) Duration { get; }

        /// <summary>
        /// Whether either duration bound is set.
        /// </summary>
        public bool AffectsDuration => Duration.Min.HasValue || Duration.Max.HasValue;

        public string SearchedText { get; }

        public IReadOnlyList<string> SelectedTags { get; }

        public bool AllPublic { get; }

        public bool IsDefault => Equals(DefaultState);

        public static bool operator ==(WorkoutFilterData left, WorkoutFilterData right) => left.Equals(right);

        public static bool operator !=(WorkoutFilterData left, WorkoutFilterData right) => !(left == right);

        public override bool Equals(object obj)
        {
            return obj is WorkoutFilterData other ? Equals(other) : false;
        }

        public bool Equals(WorkoutFilterData other)
        {
            // Tags match only when both lists are null or both hold the same items in the same
            // order. ["a","b"] differs from ["b","a"], and an empty list differs from null.
            return Duration.Equals(other.Duration) && SearchedText == other.SearchedText &&
                   ((SelectedTags != null && other.SelectedTags != null && SelectedTags.SequenceEqual(other.SelectedTags)) ||
                    (SelectedTags == null && other.SelectedTags == null)) && AllPublic == other.AllPublic;
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode();

            hashCode.Add(Duration);
            hashCode.Add(SearchedText);

            // Null tags hash like an empty list. Equals still tells them apart, which is allowed
            // because unequal values may share a hash.
            foreach (string tag in SelectedTags ?? Enumerable.Empty<string>())
            {
                hashCode.Add(tag);
            }

            hashCode.Add(AllPublic);

            return hashCode.ToHashCode();
        }

        /// <summary>
        /// Explicit interface members: a filter counts as extended exactly when AllPublic is set,
        /// and can be extended only while it is not.
        /// </summary>
        bool ISearchFilterData.IsExtended => this.AllPublic;

        bool ISearchFilterData.CanBeExtended => !this.AllPublic;

        /// <summary>
        /// The returned struct is boxed because the return type is the interface.
        /// </summary>
        public ISearchFilterData Extend()
        {
            return this.WithAllPublic(allPublic: true);
        }

        public WorkoutFilterData WithAllPublic(bool allPublic)
        {
            // ToList gives the new value its own tag list; null stays null.
            return new WorkoutFilterData(
                this.Duration.Item1,
                this.Duration.Item2,
                this.SearchedText,
                this.SelectedTags?.ToList(),
                allPublic: allPublic
            );
        }

        /// <summary>
        /// Sort keys are ignored and the filter comes back unchanged. SortBy stays null and
        /// SortOrder stays Ascending.
        /// </summary>
        public ISearchFilterData SetSort(string sortKey, SortOrder sortOrder)
        {
            return this;
        }

        public ISearchFilterData SetSearchedText(string text)
        {
            return this.WithSearchedText(text);
        }

        public WorkoutFilterData WithSearchedText(string searchedText)
        {
            return new WorkoutFilterData(
                this.Duration.Item1,
                this.Duration.Item2,
                searchedText,
                this.SelectedTags?.ToList(),
                allPublic: AllPublic
            );
        }

        bool IEquatable<ISearchFilterData>.Equals(ISearchFilterData other)
        {
            // Any other ISearchFilterData implementation is never equal to a workout filter.
            return other is WorkoutFilterData filter ? Equals(filter) : false;
        }

        public string SortBy => null;
        
        public SortOrder SortOrder => SortOrder.Ascending;
    }
}
