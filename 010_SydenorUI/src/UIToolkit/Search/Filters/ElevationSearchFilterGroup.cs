/*
 * Shows the route elevation-gain range filter as one chip, working like the distance group. It
 * needs RouteFilterData and hides and unselects the chip when the ascent filter is inactive.
 * Otherwise it selects the chip with a label built from the min and max ascent in meters. Values
 * and unit label switch to feet for the imperial unit system and stay in meters otherwise, so
 * number and unit always match.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class ElevationSearchFilterGroup : SearchFilterGroup
    {
        private readonly SearchFilterButton buttonElevation;
        private readonly UnitSystem        unitSystem;

        private string ElevationStr => I18n.Get("SearchFilterElevation");

        public ElevationSearchFilterGroup(UnitSystem unitSystem) : base()
        {
            this.unitSystem = unitSystem;

            Slug = "virtual-tag-ascend-range";

            // The " 0+ m" text is only the initial label. UpdateButtons replaces it with a
            // computed range in the current unit system whenever the ascent filter is active.
            buttonElevation = AddButton("virtual-tag-ascend-range", ElevationStr + " 0+ m", "virtual-tag-ascend-range");
            PossibleButtons = new List<SearchFilterButton>
            {
                buttonElevation
            };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            RouteFilterData data;

            // Any filter state other than RouteFilterData throws an ArgumentException, because
            // only route state carries the ascent range.
            if (filterState is RouteFilterData routeData)
                data = routeData;
            else
                throw new ArgumentException("Route specific filter group must be set by RouteFilterData");

            UpdateButtons(data);
        }

        private void UpdateButtons(RouteFilterData filterState)
        {
            if (!filterState.AffectsAscend)
            {
                buttonElevation.SetDisplay(false);
                buttonElevation.Selected = false;
                    
                return;
            }

            buttonElevation.SetDisplay(true);
            buttonElevation.Selected = true;

            // Ascended holds the lower bound in Item1 and the upper bound in Item2, both in meters
            // and both nullable.
            buttonElevation.Text = CreateText(filterState.Ascended.Item1, filterState.Ascended.Item2);
        }

        private string CreateText(int? min, int? max)
        {
            string FilterText = "";
            string AscendedUnitString = GetAscendedUnit(unitSystem);

            string ElevationString = ElevationStr;
            // Both bounds give "A - B", a lone min gives "> A" and a lone max gives "< B"; with no
            // bound the text stays empty. The f0 format rounds the converted value to whole units.
            if (min != null && max != null)
            {
                FilterText = $"{ElevationString} {ConvertAscended((int)min, unitSystem):f0} - {ConvertAscended((int)max, unitSystem):f0} {AscendedUnitString}";
            }
            else if (min != null)
            {
                FilterText = $"{ElevationString} > {ConvertAscended((int)min, unitSystem):f0} {AscendedUnitString}";
            }
            else if (max != null)
            {
                FilterText = $"{ElevationString} < {ConvertAscended((int)max, unitSystem):f0} {AscendedUnitString}";
            }
            return FilterText;
        }

        private static double ConvertAscended(int meters, UnitSystem unitSystem)
        {
            return UnitConverter.ConvertLength(meters, Unit.Meter, unitSystem == UnitSystem.Imperial ? Unit.Feet : Unit.Meter);
        }

        private static string GetAscendedUnit(UnitSystem unitSystem)
        {
            return UnitFormatter.FormatUnit(unitSystem == UnitSystem.Imperial ? Unit.Feet : Unit.Meter);
        }
    }
}
