/*
 * Color variant of the picker. The preview item and each palette swatch show a color as their
 * foreground's background color. Clicking a swatch passes its color to the base picker's selection
 * handler.
 */
using Sydenor.Backend.Utils;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Picker.Color
{
    public class UIColorPicker : UIPicker<UnityEngine.Color>
    {
        private UIColorPickerItem item;
        
        /// <summary>
        /// Created lazily on first access, under the picker's own transform rather than the palette
        /// grid, so the base Initialize can read it before any Set call.
        /// </summary>
        public override UIPickerItem<UnityEngine.Color> Item
        {
            get
            {
                if (item == null)
                {
                    item = Create<UIColorPickerItem>(transform);
                }
                return item;
            }
        }
        
        /// <summary>
        /// Returns the first swatch whose color, after the same hex conversion as the preview's,
        /// equals the converted preview color. Falls back to index 0 when none matches.
        /// </summary>
        protected override int GetSelectedItemIndex()
        {
            for (var childIndex = 0; childIndex < ItemCount; childIndex++)
            {
                var item = GetPickerItem(childIndex);
                if (GetHtmlConvertedColor(item.Foreground.BackgroundColor) == GetHtmlConvertedColor(Item.Foreground.BackgroundColor))
                {
                    return childIndex;
                }
            }

            return 0;
        }
        
        private UnityEngine.Color GetHtmlConvertedColor(UnityEngine.Color color)
        {
            color = ColorUtils.FromHex(ColorUtils.ToHexRGB(color));
            return color;
        }

        public override void Set(UnityEngine.Color currentSelectedColor, params UnityEngine.Color[] allColors)
        {
            base.Set(currentSelectedColor, allColors);
            SetItem(currentSelectedColor);
            // Each color gets a new swatch in the grid, and its click routes to ItemSelected.
            foreach (var color in allColors)
            {
                var item = Create<UIColorPickerItem>(paletteGrid.transform);
                item.SetItem(color);
                item.ItemClickedAction = ItemSelected;
            }

        }

        public override void SetItem(UnityEngine.Color color)
        {
            Item.Foreground.BackgroundColor = color;
        }
    }
}
