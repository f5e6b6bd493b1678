/*
 * A group with at most one button, shown when the supplied predicate accepts the current filter
 * state. The button is destroyed and created again on every update instead of being toggled.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Search;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public class OneButtonFilterBarButtonGroup : FilterBarButtonGroup
    {
        private readonly string tag;
        private readonly string title;
        private readonly Func<ISearchFilterData, bool> shouldShowButton;
        private FilterButtonExtraCrossView button;

        public OneButtonFilterBarButtonGroup(string tag, string title, Func<ISearchFilterData, bool> shouldShowButton)
        {
            this.tag = tag;
            this.title = title;
            this.shouldShowButton = shouldShowButton;
        }
        
        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            // `is not null` is a plain reference check, so the field is cleared after destruction
            // and Buttons then reports nothing.
            if (button is not null)
            {
                UnityEngine.Object.Destroy(button.gameObject);
                button = null;
            }

            if (shouldShowButton.Invoke(filterState))
            {
                AddButton();
            }
        }

        private void AddButton()
        {
            button = AddButton<FilterButtonExtraCrossView>($"button_{tag}", true);
            // Created selected, labelled with the title, with no icon and tag as its slug.
            button.Set(title, null, tag, false);
        }

        /// <summary>
        /// Returns an empty list when there is no button or when it is inactive, and a new list on
        /// each access.
        /// </summary>
        public override IReadOnlyList<SearchFilterButtonView> Buttons => button?.Active ?? false 
            ? new List<SearchFilterButtonView>{ button }
            : new List<SearchFilterButtonView>();
    }
}
