using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Search.Model
{
	/// <summary>
	/// Search page of workouts; TotalCount may exceed Items.Count when paging.
	/// </summary>
	public class WorkoutSearchResult
	{
		/// <summary>
		/// Results for search.
		/// </summary>
		public IReadOnlyList<IContentData> Items { get; }

		/// <summary>
		/// Overall number of workouts satisfying the specified criteria
		/// </summary>
		public int? TotalCount { get; }

		public string ResultsHeaderTitle { get; }

		/// <summary>
		/// The list is exposed as given, not copied.
		/// </summary>
		public WorkoutSearchResult(List<IContentData> items, int? totalCount = null, string resultsHeaderTitle = null)
		{
			Items = items;
			TotalCount = totalCount;
			ResultsHeaderTitle = resultsHeaderTitle;
		}
	}
}
