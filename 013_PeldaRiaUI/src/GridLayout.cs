using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// Places rects in rows from a top-left origin: left to right with spacing between them, at
    /// most columns to a row, each row as tall as its tallest rect and rowSpacing below the last.
    /// </summary>
    public static class GridLayout
    {
        public static void LayoutGroup(IEnumerable<UIRect> items, Vector2 origin, float spacing = 0f, float rowSpacing = 0f, int columns = int.MaxValue)
        {
            float x = origin.x;
            float y = origin.y;
            float rowHeight = 0f;
            int column = 0;

            foreach (var item in items)
            {
                if (column == columns)
                {
                    x = origin.x;
                    y += rowHeight + rowSpacing;
                    rowHeight = 0f;
                    column = 0;
                }

                item.Position = new Vector2(x, y);
                x += item.Width + spacing;
                rowHeight = Mathf.Max(rowHeight, item.Height);
                column++;
            }
        }
    }
}
