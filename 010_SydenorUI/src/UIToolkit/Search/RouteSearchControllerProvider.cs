/*
 * Supplies the route tab of the search screen, reading RouteFilterData through the base delegates
 * and querying IRouteManager together with the preselected SelectionId. Init must run first: it
 * picks either the default filter or an author search, and loads the tag groups that the filter
 * panel later receives. RunSearchAsync fetches the first 48 tiles with a header title;
 * RunSearchMoreAsync fetches later pages from an offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Search.RouteSearch;

namespace Sydenor.UI.UIToolkit.Search
{
    public class RouteSearchControllerProvider : SearchControllerProvider
    {
        private readonly IRouteManager routeManager;

        public RouteSearchControllerProvider(
            Func<ISearchFilterData> getFilter, 
            Action<ISearchFilterData> setFilter, 
            Action<IReadOnlyList<SearchTagGroup>> tagsLoaded)
            : base(getFilter, setFilter, tagsLoaded)
        {
            routeManager = IoC.Get<IRouteManager>();
        }

        public RouteFilterData RouteFilter
        {
            get => (RouteFilterData)GetFilter();
            set => SetFilter(value);
        }

        public override async Task Init(CancellationToken ct)
        {
            // A null or empty InitialAuthorFuid gives the default filter; any other value starts a
            // search scoped to that author.
            RouteFilter = string.IsNullOrEmpty(InitialAuthorFuid)
                ? RouteFilterData.DefaultState
                : RouteFilterData.DefaultAuthorSearch(InitialAuthorFuid);
            var tags = await routeManager.GetRouteSearchFilters(ct);
            // If the manager returns null, Tags becomes null rather than the empty list it starts
            // with, and that null is what ShowFilterPanel passes on.
            Tags = tags?.Select(SearchTagGroup.FromRouteTagGroup).ToList();
        }

        public override async Task<SearchScreenController.Results> RunSearchAsync(CancellationToken ct)
        {
            var query = new SearchQuery(RouteFilter, new RequestPagination
            {
                Offset = 0,
                Limit = 48
            });

            // SelectionId is whatever preselection the caller set on the base class, possibly
            // null.
            var result = await routeManager.SearchAsync(query, SelectionId, ct);

            ct.ThrowIfCancellationRequested();
            
            if (result?.Items == null)
            {
                throw new Exception("Search routes result is null or contains no items");
            }

            // Items of other types are silently dropped by OfType.
            var routes = result.Items.OfType<BaseTileViewModel>().ToList();

            return new SearchScreenController.Results(routes, false, result.TotalCount, result.ResultsHeaderTitle);
        }

        public override async Task<IEnumerable<BaseTileViewModel>> RunSearchMoreAsync(CancellationToken ct, int offset)
        {
            var query = new SearchQuery(RouteFilter, new RequestPagination
            {
                Offset = offset,
                Limit = 48
            });

            var result = await routeManager.SearchAsync(query, SelectionId, ct);
            if (result?.Items == null)
            {
                throw new Exception("Search more routes result is null or contains no items");
            }

            var routes = result.Items.OfType<BaseTileViewModel>().ToList();

            return routes;
        }

        public override void ShowFilterPanel(Action<ISearchFilterData> filterApplied)
        {
            var filterPanel = UitkScreensManager.Instance.InstantiateScreen<RouteSearchFiltersScreen>();
            // The panel gets both the current filter and the tags loaded in Init.
            filterPanel.Init(RouteFilter, Tags);
            filterPanel.FilterApplied += x => filterApplied(x);
            Screens.Push(filterPanel);
        }
    }
}
