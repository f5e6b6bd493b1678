using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;

namespace Sydenor.Backend.Workout.Search
{
	/// <summary>
	/// Immutable filter state for workout search; equality compares tags by sequence, so tag order
	/// matters.
	/// </summary>
	public readonly struct WorkoutFilterData : ISearchFilterData, IEquatable<WorkoutFilterData>
	{
		public (int? minDuration, int? maxDuration) Duration { get; }
		public string SearchedText { get; }
		public List<string> SelectedTags { get; }
		public bool AllPublic { get; }

		/// <summary>
		/// True if the data are set to the default state.
		/// </summary>
		public bool IsDefault => Duration is {minDuration: null, maxDuration: null} && string.IsNullOrEmpty(SearchedText) && !(SelectedTags?.Any() ?? false);

		/// <summary>
		/// Returns the default state for the searching.
		/// </summary>
		public static WorkoutFilterData DefaultState => new WorkoutFilterData(searchedText: "", selectedTags: new List<string>());

		/// <summary>
		/// A minimum of zero or below means no lower bound, and a maximum of 999 or above means no
		/// upper bound.
		/// </summary>
		public WorkoutFilterData(int? minDuration = null, int? maxDuration = null, string searchedText = null, List<string> selectedTags = null, bool allPublic = false)
		{
			if (minDuration <= 0)
				minDuration = null;
			if (maxDuration >= 999)
				maxDuration = null;

			Duration = (minDuration, maxDuration);
			// Null text and tags are normalised to empty values, so a constructed instance never
			// holds null for them.
			SearchedText = searchedText ?? string.Empty;
			SelectedTags = selectedTags ?? new List<string>();
			AllPublic = allPublic;
		}

		/// <summary>
		/// Create a new instance of WorkoutFilterData with AllPublic set to the given value.
		/// </summary>
		public WorkoutFilterData WithAllPublic(bool allPublic)
		{
			return new WorkoutFilterData(Duration.minDuration, Duration.maxDuration, SearchedText, SelectedTags, allPublic);
		}

		public static bool operator ==(WorkoutFilterData left, WorkoutFilterData right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(WorkoutFilterData left, WorkoutFilterData right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			if (obj is WorkoutFilterData data)
			{
				return Equals(data);
			}

			return false;
		}

		public bool Equals(WorkoutFilterData other)
		{
			// Tags are compared element by element, and the hash below combines them in order.
			return Duration.Equals(other.Duration) && SearchedText == other.SearchedText && ((SelectedTags != null && other.SelectedTags != null && SelectedTags.SequenceEqual(other.SelectedTags)) || (SelectedTags == null && other.SelectedTags == null)) && AllPublic == other.AllPublic;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Duration, SearchedText, SelectedTags?.Aggregate(0, (hash, tag) => HashCode.Combine(hash, tag)), AllPublic);
		}
	}
}
