/*
 * Shows one chip whose visibility and selection both come from a predicate the caller supplies,
 * applied to the filter state.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Search;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class SingleButtonFilterGroup: SearchFilterGroup
    {
        private readonly SearchFilterButton                  button;
        private readonly Func<ISearchFilterData, bool> condition;

        public SingleButtonFilterGroup(string tag, string text, Func<ISearchFilterData, bool> shouldShowButton)
        {
            condition = shouldShowButton;

            button = AddButton(tag, text, tag);
            PossibleButtons = new List<SearchFilterButton>
            {
                button
            };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            // A true result shows and selects the chip, and a false result hides and unselects it.
            bool showButton = condition(filterState);
            
            button.Selected = showButton;
            button.SetDisplay(showButton);
        }
    }
}
