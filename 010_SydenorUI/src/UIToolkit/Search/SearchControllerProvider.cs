/*
 * Defines the contract each search tab implements. The active filter is held behind the delegates
 * passed in, so subclasses keep no filter of their own. Subclasses set their filter in Init, and
 * that filter then feeds RunSearchAsync and RunSearchMoreAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Search;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.UIToolkit.Search
{
    public abstract class SearchControllerProvider
    {
        protected Func<ISearchFilterData> GetFilter;
        protected Action<ISearchFilterData> SetFilter;
        protected Action<IReadOnlyList<SearchTagGroup>> TagsLoaded;

        /// <summary>
        /// Starts as an empty list, so readers see no tags until a subclass assigns them.
        /// </summary>
        public IReadOnlyList<SearchTagGroup> Tags { get; set; } = new List<SearchTagGroup>();

        public SearchControllerProvider(
            Func<ISearchFilterData> getFilter,
            Action<ISearchFilterData> setFilter,
            Action<IReadOnlyList<SearchTagGroup>> tagsLoaded)
        {
            GetFilter = getFilter;
            SetFilter = setFilter;
            TagsLoaded = tagsLoaded;
        }

        // properties for search preselection
        public string SelectionId { get; set; }
        public string InitialAuthorFuid { get; set; }

        public abstract void ShowFilterPanel(Action<ISearchFilterData> filterApplied);
        public abstract Task<SearchScreenController.Results> RunSearchAsync(CancellationToken ct);
        public abstract Task<IEnumerable<BaseTileViewModel>> RunSearchMoreAsync(CancellationToken ct, int offset);
        public abstract Task Init(CancellationToken ct);

        /// <summary>
        /// The all-null default means the tab shows no title link.
        /// </summary>
        public virtual (string, string, Action, Func<Task>) TitleLinkButton()
        {
            return (null, null, null, null);
        }
    }
}
