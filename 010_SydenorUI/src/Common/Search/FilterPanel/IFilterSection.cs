/*
 * Contract for one section of a filter panel in UINavigation. A section reports its border nodes,
 * then links to neighbouring nodes within a panel RectTransform, with a flag that marks the last
 * section.
 */
using System;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using UnityEngine;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public interface IFilterSection
    {
        protected const float HorizontalDirectivity = 1.0f;
        protected const float VerticalDirectivity = -1.0f;
        NavBox GetBorderNodes(UINavigation navigation);
        void Navigation(UINavigation navigation, NavBox neighbours, RectTransform panel, bool last);
        Action NeedsNavigationUpdate { get; set; }
    }
}
