using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Route.Search.Model
{
	/// <summary>
	/// Search page of routes; TotalCount may exceed Items.Count when paging.
	/// </summary>
	public class RouteSearchResult
	{
		/// <summary>
		/// Results for search.
		/// </summary>
		public IReadOnlyList<IContentData> Items { get; }

		/// <summary>
		/// Overall number of routes satisfying the specified criteria
		/// </summary>
		public int? TotalCount { get; }

		public string ResultsHeaderTitle { get; }

		/// <summary>
		/// The list is exposed as given, not copied.
		/// </summary>
		public RouteSearchResult(List<IContentData> routes, int? totalCount = null, string resultsHeaderTitle = null)
		{
			Items = routes;
			TotalCount = totalCount;
			ResultsHeaderTitle = resultsHeaderTitle;
		}
	}
}
