/*
 * Rebuilds the country filter group from route filter state, creating one selected button per
 * country. Each button's slug is "country-" plus the two-letter code, its label is the country's
 * translation, and its icon is a sprite created from the country. Other filter state types throw.
 */
using System;
using System.Linq;
using Sydenor.UI.Common;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using UnityEngine;
using MPCommon.Messages;


namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class CountrySearchFilterGroup : SearchFilterGroup
    {

        public CountrySearchFilterGroup() : base()
        {
            Slug = "countries";
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            RouteFilterData routeFilterState;
            if (filterState is RouteFilterData)
            {
                routeFilterState = (RouteFilterData)filterState;
            }
            else
            {
                throw new ArgumentException("Route specific filter group must be set by RouteFilterData");
            }

            UpdateButtons(routeFilterState, showOnlyCheckedTags);
        }
        
        public void UpdateButtons(RouteFilterData filterState, bool showOnlyCheckedTags)
        {
            // Each call discards the previous buttons, so the group shows only the countries of
            // the latest state.
            Buttons.Clear();
            PossibleButtons?.Clear();
            
            var fs = filterState;

            foreach (var c in fs.Countries)
            {
                AddButton(
                    "country-" + c.TwoLetterCode,
                    c.Translate(),
                    "country-" + c.TwoLetterCode,
                    c.CreateSprite()
                );
            }
            
            Buttons.ForEach(x => x.Selected = true);

            // Copies the current buttons so that a later clear of Buttons does not empty
            // PossibleButtons.
            PossibleButtons = Buttons.ToList();
        }
    }
}
