/*
 * Base for one group of buttons inside a filter bar. The owner assigns ButtonParent, ButtonChecked
 * and ButtonsRefreshed before the first UpdateButtons call, because AddButton creates buttons
 * under ButtonParent and routes their selection changes to ButtonChecked. Subclasses create or
 * refresh their buttons in UpdateButtons and report the visible ones through Buttons.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Search;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Search
{
    public abstract class FilterBarButtonGroup
    {
        protected string Slug { get; set; }
        
        public Action<SearchFilterButtonView> ButtonChecked { get; set; }

        public Transform ButtonParent { get; set; }
        public Action ButtonsRefreshed { get; set; }

        public abstract void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags);

        public abstract IReadOnlyList<SearchFilterButtonView> Buttons { get; }
        
        protected SearchFilterButtonView AddButton(string name, string text, string icon, string slug)
        {
            // Created unselected. An empty or null icon path gives no sprite; any other path is
            // loaded from Resources.
            var button = AddButton<FilterButtonExtraCrossView>(name, false);
            button.Set(
                text,
                string.IsNullOrEmpty(icon) ? null : UnityEngine.Resources.Load<Sprite>(icon),
                slug,
                true);
            return button;
        }

        protected T AddButton<T>(string name, bool selected = false)
            where T : SearchFilterButtonView
        {
            // Requires ButtonParent to have been set by the owning bar.
            var button = UIRect.Create<T>(ButtonParent, name);
            button.Selected = selected;
            button.SelectionChanged += OnButtonClicked;
            button.AddAddressableFilterButtonAnalytics();
            return button;
        }

        private void OnButtonClicked(SearchFilterButtonView button)
        {
            ButtonChecked?.Invoke(button);
        }

        /// <summary>
        /// Detaches the handler while Selected is assigned, so any SelectionChanged raised by this
        /// assignment never reaches ButtonChecked and the bar's filter update.
        /// </summary>
        protected void ForceSetButton(bool selected, params SearchFilterButtonView[] buttons)
        {
            foreach (var button in buttons)
            {
                button.SelectionChanged -= OnButtonClicked;
                button.Selected = selected;
                button.SelectionChanged += OnButtonClicked;
            }
        }
    }
}
