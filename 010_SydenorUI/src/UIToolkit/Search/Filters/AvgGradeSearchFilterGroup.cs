/*
 * Shows one button summarising the route filter's average-slope range, labelled with a translated
 * prefix and a percent range. Only route filter state is accepted; any other type throws. When the
 * state does not affect the slope average, the button is hidden. Otherwise the button is shown,
 * selected and relabelled from the optional minimum and maximum.
 */
using System;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class AvgGradeSearchFilterGroup : SearchFilterGroup
    {
        // Buttons
        private readonly SearchFilterButton button;

        /// <summary>
        /// Looked up on every access, so each label uses the current translation.
        /// </summary>
        private string Str => I18n.Get("SearchFilterAvgGrade");

        public AvgGradeSearchFilterGroup() : base()
        {
            Slug = "virtual-tag-avg-grade-range";
            // This is only the initial label; UpdateButtons replaces it once a slope-affecting
            // state arrives.
            button = AddButton("virtual-tag-avg-grade-range", Str + " 0+ %", slug: "virtual-tag-avg-grade-range");
            PossibleButtons = new() { button };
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

            UpdateButtons(routeFilterState);
        }

        private void UpdateButtons(RouteFilterData filterState)
        {
            if (filterState.AffectsSlopeAvg == false)
            {
                button.SetDisplay(false);
                return;
            }

            button.SetDisplay(true);
            button.Selected = true;
            button.Text = CreateText(filterState.AvgSlope.Min, filterState.AvgSlope.Max);
        }

        /// <summary>
        /// The label is built from whichever bounds exist. Min 5 and max 20 give "&lt;prefix&gt; 5
        /// - 20 %", only min 5 gives "&lt;prefix&gt; &gt; 5 %", and only max 20 gives
        /// "&lt;prefix&gt; &lt; 20 %". With neither bound, the label is an empty string.
        /// </summary>
        private string CreateText(int? min, int? max)
        {
            var result = "";
            var percentSymbol = "%";
            var str = Str;

            if (min.HasValue && max.HasValue)
            {
                result = $"{str} {min.Value} - {max.Value} {percentSymbol}";
            }
            
            else if (min.HasValue)
            {
                result = $"{str} > {min.Value:f0} {percentSymbol}";
            }
            
            else if (max.HasValue)
            {
                result = $"{str} < {max.Value:f0} {percentSymbol}";
            }

            return result;
        }
    }
}
