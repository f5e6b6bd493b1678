/*
 * Search filter bar. Init sets it up from tag groups and a current filter, UpdateFilter applies a
 * new filter, Clear resets it, and FilterChanged is the callback slot for filter changes.
 * showOnlyChecked defaults to false in both Init and UpdateFilter.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Search;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search
{
    public interface ISearchFilterBar
    {
        Action<ISearchFilterData> FilterChanged { get; set; }
        void UpdateFilter(ISearchFilterData filter, bool showOnlyChecked = false);
        void Init(IReadOnlyList<SearchTagGroup> data, ISearchFilterData filter, bool showOnlyChecked = false);
        void Clear();
        /// <summary>
        /// Each direction defaults to a new NavTarget; a default of this form is only allowed
        /// because NavTarget is a value type.
        /// </summary>
        void NestedNavigation(INavigationSetup navigation, UitkNavigation.NavTarget up = new UitkNavigation.NavTarget(), UitkNavigation.NavTarget down = new UitkNavigation.NavTarget(), UitkNavigation.NavTarget left = new UitkNavigation.NavTarget(), UitkNavigation.NavTarget right = new UitkNavigation.NavTarget());
        VisualElement Root { get; }
    }
}
