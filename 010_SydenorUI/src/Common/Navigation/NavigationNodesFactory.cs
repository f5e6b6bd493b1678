/*
 * Registers UI selectables with a UINavigation as nodes and links each node to its left, right, up
 * and down neighbours. The Get methods create the nodes and return the ones a caller needs to
 * connect to other sections. The Create methods then wire the links, for vertical lists,
 * horizontal rows, a wrapping rating row and row-major grids. Neighbours outside a list come from
 * the left, right, up and down arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Rating;
using PeldaRia.UI.ListView;
using PeldaRia.Utils;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Navigation
{
    public static class NavigationNodesFactory
    {
        public static (List<Node> nodes, Node leftNode, Node rightNode) GetListNodes(UINavigation navigation,
            IListView list)
        {
            List<Node> nodes = list.VisibleItems.Select(item => navigation.Add(item.SelectableComponent))
                .ToList();
            // Both ends are null when no items are visible.
            Node leftNode = nodes.Count > 0 ? nodes[0] : null;
            Node rightNode = nodes.Count > 0 ? nodes[nodes.Count - 1] : null;
            return (nodes, leftNode, rightNode);
        }

        public static void CreateListNavigation(List<Node> nodes, Node left = null, Node right = null,
            Node down = null, Node up = null)
        {
            if (nodes.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                // Each node shares the outer left and right targets, while down and up walk the
                // list and fall back to the outer nodes at its ends.
                nodes[i]
                    .Left(left)
                    .Right(right)
                    .Down(i < nodes.Count - 1 ? nodes[i + 1] : down)
                    .Up(i > 0 ? nodes[i - 1] : up);
            }
        }

        public static void CreateHorizontalListNavigation(List<Node> nodes, Node down = null, Node up = null,
            Node left = null, Node right = null)
        {
            if (nodes.IsNullOrEmpty())
            {
                return;
            }

            // Only the first notNullCount indices are linked.
            int notNullCount = nodes.NotNull().ToList().Count;

            for (int i = 0; i < notNullCount; i++)
            {
                nodes[i]
                    .Left(i > 0 ? nodes[i - 1] : left)
                    .Right(i < notNullCount - 1 ? nodes[i + 1] : right)
                    .Down(down)
                    .Up(up);
            }
        }

        public static (List<Node> nodes, Node nextButton) GetRatingViewNodes(UINavigation navigation,
            InteractiveRatingView interactiveRatingView)
        {
            // The last button is registered before the five star buttons, so the view needs at
            // least five buttons.
            Node nextButton = navigation.Add(interactiveRatingView.Buttons.Last());
            List<Node> nodes = new List<Node>();
            for (int i = 0; i < 5; i++)
            {
                nodes.Add(navigation.Add(interactiveRatingView.Buttons[i]));
            }

            return (nodes, nextButton);
        }

        public static void CreateRatingViewNavigation(List<Node> nodes, Node left, Node right, Node down, Node up)
        {
            if (nodes.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                // With a null left or right the row wraps: for five nodes, node 0 goes left to
                // node 4 and node 4 goes right to node 0.
                nodes[i]
                    .Left(i > 0 ? nodes[i - 1] : left ?? nodes[nodes.Count - 1])
                    .Right(i < nodes.Count - 1 ? nodes[i + 1] : right ?? nodes[0])
                    .Down(down)
                    .Up(up);
            }
        }

        public static void CreateGridNavigation(List<Node> nodes, int columns, Node left, Node right, Node down,
            Node up)
        {
            if (nodes.IsNullOrEmpty())
            {
                return;
            }

            if (columns == 1)
            {
                CreateListNavigation(nodes, left, right, down, up);
            }
            
            // Rows are rounded up: 7 nodes in 3 columns give 2 + 1 = 3 rows.
            int rows = nodes.Count / columns + (nodes.Count % columns > 0 ? 1 : 0);
            for (int i = 0; i < nodes.Count; i++)
            {
                // With 7 nodes in 3 columns, node 4 goes down to the outer down node because 4 + 3
                // is past the end, node 6 goes right to the outer right node, and node 6 goes up
                // to node 3.
                nodes[i]
                    .Left(i % columns > 0 ? nodes[i - 1] : left)
                    .Right(i % columns < columns - 1 && i + 1 < nodes.Count ? nodes[i + 1] : right)
                    .Down(i / columns < rows - 1 && i + columns < nodes.Count ? nodes[i + columns] : down)
                    .Up(i / columns > 0 ? nodes[i - columns] : up);
            }
        }
    }
}
