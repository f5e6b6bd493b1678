/*
 * Shows the route maximum-grade filter as a single chip. Its label is built from the min and max
 * slope percentages in RouteFilterData, printed as stored with no unit conversion.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class MaxGradeSearchFilterGroup : SearchFilterGroup
    {
        private readonly SearchFilterButton button;

        private string Str => I18n.Get("SearchFilterMaxGrade");

        public MaxGradeSearchFilterGroup() : base()
        {
            Slug = "virtual-tag-max-grade-range";

            button = AddButton("virtual-tag-max-grade-range", Str + " 0+ %", "virtual-tag-max-grade-range");
            PossibleButtons = new List<SearchFilterButton>
            {
                button
            };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            RouteFilterData data;

            // Non-route filter state throws an ArgumentException because only RouteFilterData
            // carries MaxSlope.
            if (filterState is RouteFilterData routeData)
                data = routeData;
            else
                throw new ArgumentException("Route specific filter group must be set by RouteFilterData");

            UpdateButtons(data);
        }

        private void UpdateButtons(RouteFilterData filterState)
        {
            // When the slope filter is inactive, the chip is hidden with SetDisplay(false) and the
            // method returns before the text is rebuilt.
            if (!filterState.AffectsSlopeMax)
            {
                button.SetDisplay(false);
                    
                return;
            }

            button.SetDisplay(true);
            button.Selected = true;

            button.Text = CreateText(filterState.MaxSlope.Item1, filterState.MaxSlope.Item2);
        }

        private string CreateText(int? min, int? max)
        {
            string FilterText = "";
            string percentFormat = "%";

            string GradeString = Str;
            // Both bounds print the integers as stored, so (3, 8) gives "3 - 8 %". A single bound
            // gives "> 3 %" or "< 8 %", and with no bound the text stays empty. On these int
            // values f0 simply prints the whole number.
            if (min != null && max != null)
            {
                FilterText = $"{GradeString} {min.Value} - {max.Value} {percentFormat}";
            }
            else if (min != null)
            {
                FilterText = $"{GradeString} > {min.Value:f0} {percentFormat}";
            }
            else if (max != null)
            {
                FilterText = $"{GradeString} < {max.Value:f0} {percentFormat}";
            }
            return FilterText;
        }
    }
}
