/*
 * Tuple form of the navigable contract. Border nodes come back as first, last and all nodes, and
 * Navigation takes left-side neighbour nodes and a RectTransform rather than a NavBox.
 */
using System;
using System.Collections.Generic;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using UnityEngine;

namespace Sydenor.UI.Common.Content.Layouts
{
    public interface INavigableLegacy
    {
        (Node FirstNode, Node LastNode, List<Node> Nodes) GetBorderNodes(UINavigation navigation);
        void Navigation(UINavigation navigation, Node topLeftNeighbour, Node leftNeighbour, RectTransform leftRect);

        Action NeedsNavigationUpdate { get; set; }
    }
}
