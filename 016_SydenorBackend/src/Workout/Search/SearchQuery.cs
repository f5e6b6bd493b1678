/*
 * Immutable workout search query, built from filter data or as an official-only query. It has
 * value equality over every field, so equal queries compare and hash alike. The filter path
 * converts minute durations to seconds, joins tags with commas and picks the search range from
 * AllPublic. Both paths default Limit to 48 and Offset to 0.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Workout.Search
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

		public SearchQuery(WorkoutFilterData filter, int? offset = null, int? limit = null) : this(filter.SearchedText, filter.SelectedTags, filter.Duration.Item1, filter.Duration.Item2, filter.AllPublic, offset, limit)
		{
		}

		private SearchQuery(string searchTerm, IEnumerable<string> tags, int? minDurationMinutes, int? maxDurationMinutes, bool allPublic = false, int? offset = null, int? limit = null)
		{
			SearchTerm = searchTerm;
			// Tags are joined in order, so ["a","b"] gives "a,b", which differs from "b,a" in
			// equality.
			Tags = string.Join(",", tags);
			// Minutes become seconds, e.g. 15 gives 900; a null bound stays null.
			MinDurationSeconds = minDurationMinutes*60;
			MaxDurationSeconds = maxDurationMinutes*60;
			Limit = limit ?? 48;
			Offset = offset ?? 0;
			SearchRange = allPublic ? "public" : "ownedAndOfficial";
		}
		/// <summary>
		/// Leaves the search term, tags and durations null.
		/// </summary>
		private SearchQuery(string range, int? offset, int? limit)
		{
			SearchRange = range;
			Limit = limit ?? 48;
			Offset = offset ?? 0;
		}

		public static SearchQuery CreateSydenorOfficialSearchQuery(int? offset = null, int? limit = null)
		{
			return new SearchQuery("onlyOfficial", offset, limit);
		}
		public bool Equals(SearchQuery other)
		{
			if (other is null) return false;
			if (ReferenceEquals(this, other)) return true;
			return SearchTerm == other.SearchTerm && MinDurationSeconds == other.MinDurationSeconds && MaxDurationSeconds == other.MaxDurationSeconds && Tags == other.Tags && Limit == other.Limit && Offset == other.Offset && SearchRange == other.SearchRange;
		}

		public override bool Equals(object obj)
		{
			if (obj is null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((SearchQuery) obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(SearchTerm, MinDurationSeconds, MaxDurationSeconds, Tags, SearchRange, Limit, Offset);
		}
	}
}
