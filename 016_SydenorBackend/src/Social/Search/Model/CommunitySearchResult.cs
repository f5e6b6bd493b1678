using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Social.Search.Model
{
	/// <summary>
	/// Search page of communities; TotalCount may exceed Items.Count when paging.
	/// </summary>
	public class CommunitySearchResult
	{
		/// <summary>
		/// Results for search.
		/// </summary>
		public IReadOnlyList<IContentData> Items { get; }
		
		/// <summary>
		/// Overall number of communities satisfying the specified criteria
		/// </summary>
		public int? TotalCount { get; }

		/// <summary>
		/// The list is exposed as given, not copied.
		/// </summary>
		public CommunitySearchResult(List<IContentData> items, int? totalCount = null)
		{
			Items = items;
			TotalCount = totalCount;
		}
	}
}
