/*
 * Turns a workout filter into search request parameters. It converts duration bounds to seconds by
 * multiplying by 60, joins the tags into one comma-separated string, and applies paging defaults
 * of limit 48 and offset 0. It sets the search range to "public" or "ownedAndOfficial" from the
 * filter's AllPublic flag. A static factory builds an "onlyOfficial" query that has only range and
 * paging. Queries compare and hash by value over all seven properties.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Search;

namespace Sydenor.Backend.Workout.Search.Model
{
    public class SearchQuery : IEquatable<SearchQuery>
    {
        public string SearchTerm { get; }

        public int? MinDurationSeconds { get; }

        public int? MaxDurationSeconds { get; }

        public string Tags { get; }

        public int? Limit { get; }

        public int? Offset { get; }

        public string SearchRange { get; }

        public SearchQuery(WorkoutFilterData filter, int? offset = null, int? limit = null) : this(
            filter.SearchedText, 
            filter.SelectedTags, 
            filter.Duration.Item1,
            filter.Duration.Item2,
            filter.AllPublic, 
            offset,
            limit)
        {
        }

        private SearchQuery(
            string searchTerm, 
            IEnumerable<string> tags, 
            int? minDurationMinutes, 
            int? maxDurationMinutes, 
            bool allPublic = false,
            int? offset = null, 
            int? limit = null)
        {
            SearchTerm = searchTerm;
            // For tags a and b this gives "a,b", and an empty list gives "". string.Join throws
            // ArgumentNullException when tags is null.
            Tags = string.Join(",", tags);
            // Lifted nullable arithmetic: 30 becomes 1800, and a missing bound stays null.
            MinDurationSeconds = minDurationMinutes * 60;
            MaxDurationSeconds = maxDurationMinutes * 60;
            // Only null is replaced, so an explicit limit or offset of 0 is kept.
            Limit = limit ?? 48;
            Offset = offset ?? 0;
            SearchRange = allPublic ? "public" : "ownedAndOfficial";
        }

        /// <summary>
        /// Used only by the official factory. The search term, tags and duration bounds stay null.
        /// </summary>
        private SearchQuery(string range, int? offset = null, int? limit = null)
        {
            SearchRange = range;
            Limit = limit ?? 48;
            Offset = offset ?? 0;
        }

        public static SearchQuery CreateSydenorOfficialSearchQuery(int? offset = null, int? limit = null)
            => new SearchQuery("onlyOfficial", offset, limit);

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

            return SearchTerm == other.SearchTerm
                   && MinDurationSeconds == other.MinDurationSeconds 
                   && MaxDurationSeconds == other.MaxDurationSeconds 
                   && Tags == other.Tags 
                   && Limit == other.Limit
                   && Offset == other.Offset
                   && SearchRange == other.SearchRange;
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SearchQuery)obj);
        }

        public override int GetHashCode()
        {
            // Field order differs from Equals, but the set of fields is the same, so equal queries
            // always hash alike.
            return HashCode.Combine(SearchTerm, MinDurationSeconds, MaxDurationSeconds, Tags, SearchRange, Limit, Offset);
        }
    }
}
