/*
 * Builds a RouteSearchFilterBar over a bare VisualElement from a surface tag group and a filter
 * with a 20 to 50 km distance, the gravel tag and community routes, then takes chips off one by
 * one and turns each filter the bar reports through FilterChanged into a SearchQuery.
 */
using System;
using System.Linq;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Search.RouteSearch;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Search
{
    /// <summary>
    /// The route search's filter chips: taking one off changes the filter, which the search turns
    /// into its query as RouteSearchController does.
    /// </summary>
    [Collection("EngineLoop")]
    public class RouteSearchFiltersTests : IDisposable
    {
        private readonly UIRig rig = new UIRig();

        public void Dispose() => rig.Dispose();

        /// <summary>
        /// Finds the one visible chip whose label contains the text; Single throws
        /// InvalidOperationException when none or several match, which the test relies on for
        /// Cobbles.
        /// </summary>
        private static Button Chip(RouteSearchFilterBar bar, string text) =>
            bar.Root.Query<Button>().ToList().Single(b => b.resolvedStyle.display != DisplayStyle.None && b.Q<Label>().text.Contains(text));

        private static void Click(Button chip)
        {
            using (var submit = NavigationSubmitEvent.GetPooled())
                chip.SendEvent(submit);
        }

        [Fact]
        public void TakingOffAChipChangesTheFilterAndSoTheQuery()
        {
            var tags = new SearchTagGroup("Surface", "surface", new[] { new SearchTag("gravel", "Gravel", null), new SearchTag("cobbles", "Cobbles", null) });
            var filter = RouteFilterData.DefaultState.WithDistance(20_000, 50_000).With(tags: new[] { "gravel" }, includeCommunityRoutes: true);
            var bar = new RouteSearchFilterBar(new VisualElement());
            RouteFilterData changed = default;
            bar.FilterChanged = f => changed = (RouteFilterData)f;
            // With showOnlyChecked, only chips for chosen values are shown, so the unchecked
            // Cobbles tag has none.
            bar.Init(new[] { tags }, filter, showOnlyChecked: true);

            var first = new SearchQuery(filter, new RequestPagination { Offset = 0, Limit = 48 });
            // Distances are in metres, and including community routes leaves ContentSource null.
            Assert.Equal((20_000, 50_000, null), (first.MinDistance, first.MaxDistance, first.ContentSource));
            Assert.Contains("20 - 50 km", Chip(bar, "km").Q<Label>().text);
            Assert.Throws<InvalidOperationException>(() => Chip(bar, "Cobbles"));

            Click(Chip(bar, "km"));
            Click(Chip(bar, "Gravel"));

            var query = new SearchQuery(changed, new RequestPagination { Offset = 0, Limit = 48 });
            Assert.Equal((null, null), (query.MinDistance, query.MaxDistance));
            Assert.Empty(query.RouteTags);
            Assert.Null(query.ContentSource);
            // Community routes are still included, so the query is not the default yet.
            Assert.False(query.IsDefault);

            // With community routes taken off too, the search is the default one for official routes.
            Click(Chip(bar, I18n.Get("CommunityRoutesIncluded")));
            Assert.True(new SearchQuery(changed, new RequestPagination { Offset = 0, Limit = 48 }).IsDefault);
        }
    }
}
