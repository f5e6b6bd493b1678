/*
 * Holds search results: the items, plus an optional total count, header title and sort options.
 * Only the items are required, and the other values are null when not supplied.
 */
using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.Search
{
    public class SearchResult
    {
        public string ResultsHeaderTitle { get; }
        public IReadOnlyList<IContentData> Items { get; }
        /// <summary>
        /// Null when no total was passed, which is different from a total of zero.
        /// </summary>
        public int? TotalCount { get; }
        
        public SortSettingsOptions SortOptions { get; }
        
        public SearchResult(IReadOnlyList<IContentData> items, int? totalCount = null, string resultsHeaderTitle = null, SortSettingsOptions sortOptions = null)
        {
            Items = items;
            TotalCount = totalCount;
            ResultsHeaderTitle = resultsHeaderTitle;
            SortOptions = sortOptions;
        }
    }
}
