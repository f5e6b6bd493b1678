using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// Places rects side by side in a row rect, each centred on the row's height. Without an
    /// alignment the rects are widened by equal shares to fill the row; with one they keep their
    /// widths and the group is aligned in the row.
    /// </summary>
    public static class HorizontalLayout
    {
        public static void LayoutGroup(IEnumerable<UIRect> items, Rect rect, float spacing = 0f, HorizontalAlignment? alignment = null)
        {
            var rects = items.ToList();
            if (rects.Count == 0)
            {
                return;
            }

            float used = rects.Sum(r => r.Width) + (rects.Count - 1) * spacing;
            float extra = rect.width - used;
            float x = rect.x;

            if (alignment == null)
            {
                if (extra > 0f)
                {
                    float share = extra / rects.Count;
                    foreach (var r in rects)
                    {
                        r.Width += share;
                    }
                }
            }
            else if (alignment == HorizontalAlignment.Center)
            {
                x += extra / 2f;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                x += extra;
            }

            float centerY = rect.y + rect.height / 2f;
            foreach (var r in rects)
            {
                r.Left = x;
                r.CenterY = centerY;
                x = r.Right + spacing;
            }
        }
    }
}
