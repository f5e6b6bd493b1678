/*
 * Shows one pre-selected, removable button for each country in a route filter. All buttons are
 * destroyed and recreated on every UpdateButtons call. Any filter that is not a RouteFilterData
 * leaves the group empty.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using PeldaRia.Utils;

namespace Sydenor.UI.Common.Search
{
    public class CountryFilterBarButtonGroup : FilterBarButtonGroup
    {
        private readonly List<CountryFilterButtonExtraCrossView> buttons = new();
        
        public CountryFilterBarButtonGroup()
        {
            Slug = "countries";
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            buttons.ForEach(button => UnityEngine.Object.Destroy(button.gameObject));
            buttons.Clear();

            if (filterState is RouteFilterData routeFilter)
            {
                routeFilter.Countries.ForEach(AddButton);
            }
        }

        private void AddButton(MPCommon.Messages.CountryIso3166 country)
        {
            // The object name is keyed by the country's two-letter code.
            var button = AddButton<CountryFilterButtonExtraCrossView>($"country_{country.TwoLetterCode}", true);
            button.Set(country);
            buttons.Add(button);
        }

        public override IReadOnlyList<SearchFilterButtonView> Buttons => buttons.Where(x => x.Active).ToList();
    }
}
