/*
 * Supplies the event tab of the search screen, passing the whole EventFilterData from the base
 * delegates into IEventManager queries. Init resets the filter to its default state synchronously
 * and loads no tags. RunSearchAsync fetches the first 48 tiles with a header title, and
 * RunSearchMoreAsync fetches later pages from an offset. ShowFilterPanel opens a filter screen
 * seeded with the current filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Search;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Search.EventSearch;

namespace Sydenor.UI.UIToolkit.Search
{
    public class EventSearchControllerProvider : SearchControllerProvider
    {
        private readonly IEventManager eventManager;

        public EventSearchControllerProvider(
            Func<ISearchFilterData> getFilter, 
            Action<ISearchFilterData> setFilter, 
            Action<IReadOnlyList<SearchTagGroup>> tagsLoaded)
            : base(getFilter, setFilter, tagsLoaded)
        {
            eventManager = IoC.Get<IEventManager>();
        }

        public EventFilterData EventFilter
        {
            // Throws InvalidCastException if the shared filter is of another type.
            get => (EventFilterData)GetFilter();
            set => SetFilter(value);
        }

        public override Task Init(CancellationToken ct)
        {
            EventFilter = EventFilterData.DefaultState;
            
            return Task.CompletedTask;
        }

        public override async Task<SearchScreenController.Results> RunSearchAsync(CancellationToken ct)
        {
            // The whole filter goes into the query, with pagination fixed at offset 0 and 48
            // items.
            var query = new SearchQuery(EventFilter, new RequestPagination
            {
                Offset = 0,
                Limit = 48
            });

            var result = await eventManager.SearchAsync(query, ct);

            ct.ThrowIfCancellationRequested();

            // A null result or null Items throws; an empty list yields zero tiles.
            if (result?.Items == null)
            {
                throw new Exception("Search event result is null or contains no items");
            }
            
            var events = result.Items.OfType<BaseTileViewModel>().ToList();

            return new SearchScreenController.Results(events, false, result.TotalCount, result.ResultsHeaderTitle);
        }

        public override async Task<IEnumerable<BaseTileViewModel>> RunSearchMoreAsync(CancellationToken ct, int offset)
        {
            // This is the same query as RunSearchAsync but starts at the caller's offset, and no
            // cancellation check follows the await here.
            var query = new SearchQuery(EventFilter, new RequestPagination
            {
                Offset = offset,
                Limit = 48
            });

            var result = await eventManager.SearchAsync(query, ct);
            if (result?.Items == null)
            {
                throw new Exception("Search more events result is null or contains no items");
            }

            var events = result.Items.OfType<BaseTileViewModel>().ToList();

            return events;
        }

        public override void ShowFilterPanel(Action<ISearchFilterData> filterApplied)
        {
            // Each call builds a new screen, so the handler below is attached once per panel. Init
            // runs before Push so the screen opens showing the current filter.
            var filterPanel = UitkScreensManager.Instance.InstantiateScreen<EventSearchFiltersScreen>();
            filterPanel.Init(EventFilter);
            filterPanel.FilterApplied += x => filterApplied(x);
            Screens.Push(filterPanel);
        }
    }
}
