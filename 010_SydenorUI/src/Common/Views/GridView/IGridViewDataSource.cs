/*
 * Feeds a grid view: item count and tile size, item creation under a Transform, per-index data
 * binding, and row and column analytics.
 */
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Views.GridView
{
    public interface IGridViewDataSource
    {
        UIRect CreateItem(Transform transform);
        void SetData(UIRect item, int index);
        int GetItemCount();
        Vector2 TileSize();
        void SetAnalytics(UIRect item, int row, int column);
    }
}
