/*
 * Renders a route distance range filter as one chip. The group takes RouteFilterData and, when the
 * distance filter is inactive, hides and unselects its single button. Otherwise it shows the
 * button selected, with a label built from the stored min and max meters. Meter values are
 * converted to miles for the imperial unit system and to kilometers otherwise, and the unit label
 * is chosen by the same test, so number and unit always agree.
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
    public class DistanceSearchFilterGroup : SearchFilterGroup
    {
        private readonly SearchFilterButton buttonDistance;
        private readonly UnitSystem        unitSystem;

        private string DistanceStr => I18n.Get("SearchFilterDistance");

        public DistanceSearchFilterGroup(UnitSystem unitSystem) : base()
        {
            this.unitSystem = unitSystem;

            Slug = "virtual-tag-distance-range";

            // The same slug serves as the group slug and the button name, so a click reports this
            // slug through SelectionChanged and ButtonChecked.
            buttonDistance = AddButton("virtual-tag-distance-range", $"{DistanceStr}", "virtual-tag-distance-range");
            PossibleButtons = new List<SearchFilterButton>
            {
                buttonDistance
            };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            RouteFilterData data;

            // Only route filter state carries the distance range, so any other ISearchFilterData
            // is rejected with an ArgumentException.
            if (filterState is RouteFilterData routeData)
                data = routeData;
            else
                throw new ArgumentException("Route specific filter group must be set by RouteFilterData");

            UpdateButtons(data);
        }

        private void UpdateButtons(RouteFilterData filterState)
        {
            if (!filterState.AffectsDistance)
            {
                buttonDistance.SetDisplay(false);
                buttonDistance.Selected = false;

                return;
            }

            buttonDistance.SetDisplay(true);
            buttonDistance.Selected = true;

            // Item1 is the lower and Item2 the upper bound in meters, and either may be null.
            buttonDistance.Text = CreateText(filterState.Distance.Item1, filterState.Distance.Item2);
        }

        private string CreateText(int? min, int? max)
        {
            string FilterText = "";
            string DistanceUnitString = GetDistanceUnit(unitSystem);

            string DistanceString = DistanceStr;
            // Both bounds give "A - B", a lone min gives "> A" and a lone max gives "< B"; with
            // neither bound the text stays empty. The f0 format rounds the converted value to a
            // whole number, so 12.6 shows as 13.
            if (min != null && max != null)
            {
                FilterText = $"{DistanceString} {ConvertDistance((int)min, unitSystem):f0} - {ConvertDistance((int)max, unitSystem):f0} {DistanceUnitString}";
            }
            else if (min != null)
            {
                FilterText = $"{DistanceString} > {ConvertDistance((int)min, unitSystem):f0} {DistanceUnitString}";
            }
            else if (max != null)
            {
                FilterText = $"{DistanceString} < {ConvertDistance((int)max, unitSystem):f0} {DistanceUnitString}";
            }
            return FilterText;
        }

        private static double ConvertDistance(int meters, UnitSystem unitSystem)
        {
            return
                UnitConverter.ConvertLength(meters, Unit.Meter, unitSystem == UnitSystem.Imperial ? Unit.Mile : Unit.Kilometer);
        }

        private static string GetDistanceUnit(UnitSystem unitSystem)
        {
            return UnitFormatter.FormatUnit(unitSystem == UnitSystem.Imperial ? Unit.Mile : Unit.Kilometer);
        }
    }
}
