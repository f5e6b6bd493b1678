/*
 * Tile tag converted from its contract. Hex colour strings are parsed with fallbacks: white for
 * the text and a fixed RGBA colour for the background.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Utils;
using UnityEngine;

namespace Sydenor.Backend.ContentProvider.Model
{
    public class TileTagData
    {
        public string Name { get; }
        public string Slug { get; }

        public Color TextColor { get; }
        public Color BackgroundColor { get; }

        public TileTagData(TagContractData container)
        {
            Name = container.Name;
            Slug = container.Slug;
            TextColor = ColorUtils.FromHex(container.TextColor, Color.white);
            BackgroundColor = ColorUtils.FromHex(container.Color, new Color32(17, 7, 40, 255));
        }
    }
}
