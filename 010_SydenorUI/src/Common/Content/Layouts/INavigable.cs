/*
 * Contract for UINavigation participants: GetBorderNodes returns their edges as a NavBox, and
 * Navigation links them to a surrounding NavBox.
 */
using System;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;

namespace Sydenor.UI.Common.Content.Layouts
{
    public interface INavigable
    {
        NavBox GetBorderNodes(UINavigation navigation);
        void Navigation(UINavigation navigation, NavBox surroundings);

        Action NeedsNavigationUpdate { get; set; }
    }
}
