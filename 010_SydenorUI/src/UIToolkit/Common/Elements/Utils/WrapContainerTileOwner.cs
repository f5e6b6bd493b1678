/*
 * Finds a tile's column and row in a wrapping container. It walks the displayed children in order
 * and starts a new row whenever a child's top edge lies more than the tolerance below the current
 * row's top. It returns (-1, -1) when the tile is not a direct child, is hidden, or when layout
 * has not been computed yet.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils {
    public sealed class WrapContainerTileOwner : IOrderableTileOwner {
        /// <summary>
        /// One layout unit of slack keeps children with slightly different top edges in the same
        /// row.
        /// </summary>
        private const float SameRowTolerance = 1f;

        private readonly VisualElement container;

        public WrapContainerTileOwner(VisualElement container) {
            this.container = container;
        }

        public Vector2Int GetTilePosition(VisualElement tile) {
            if (tile == null || tile.parent != container) {
                return new Vector2Int(-1, -1);
            }

            int column = 0;
            int row = 0;
            float firstRowY = float.NaN;

            foreach (VisualElement child in container.Children()) {
                if (!child.GetDisplay()) {
                    continue;
                }

                float childY = child.layout.yMin;
                // The layout is still NaN before the first layout pass, so no position can be
                // given yet.
                if (float.IsNaN(childY)) {
                    return new Vector2Int(-1, -1);
                }

                // Example: tops 0, 0, 0.5 and 120 give (0,0), (1,0), (2,0) and (0,1).
                if (float.IsNaN(firstRowY)) {
                    firstRowY = childY;
                } else if (childY > firstRowY + SameRowTolerance) {
                    row++;
                    column = 0;
                    firstRowY = childY;
                }

                if (child == tile) {
                    return new Vector2Int(column, row);
                }

                column++;
            }

            return new Vector2Int(-1, -1);
        }
    }
}
