/*
 * Sizes and arranges an icon-and-label attribute by tile height. Above 70 the tile is large (40
 * icon, font 24); above 60 it is medium. Both stack the icon over a bottom-aligned label. Smaller
 * heights leave positions to the base layout and size the width for icon, space and label in a
 * row.
 */
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class TileAttributeView : UIImageLabel
    {
        private bool LargeTile => Height > 70f;
        private bool MediumTile => Height > 60f && !LargeTile;

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            var iconSize = LargeTile ? 40 : 32;
            Image.Size = new Vector2(iconSize, iconSize);
            
            Label.FontSize = LargeTile ? 24 : 20;
            TrimWidth();
            if (!MediumTile && !LargeTile) return;

            Label.CenterX = Width * .5f;
            Label.Bottom = Height;
            Image.CenterX = Width * .5f;
            Image.Bottom = Label.Top - Space;
        }

        public void TrimWidth()
        {
            Label.TrimSize();
            Width = MediumTile || LargeTile
                ? Mathf.Max(Label.Width, Image.Width)
                : Label.Width + Image.Width + Space;
        }
    }
}
