/*
 * Maps a tile element to its integer two-dimensional grid position.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    public interface IOrderableTileOwner
    {
        Vector2Int GetTilePosition(VisualElement tile);
    }
}
