/*
 * Fills a preset tile's named template elements once at construction, shows a title and remote
 * icon through Set, and marks the tile current by toggling a style class. Clicking the Tile
 * element raises TileClicked with this tile.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Tiles {
    public class SydenorPresetTile : UitkTemplateScript {
        private readonly VisualElement tile;
        private readonly Label         presetTitle;
        private readonly RemoteImage   presetIcon;
        
        public event Action<SydenorPresetTile> TileClicked;
        
        public SydenorPresetTile(VisualElement root) : base(root) {
            tile        = root.AssertQ("Tile");
            presetTitle = root.AssertQ<Label>("PresetTitle");
            presetIcon  = root.AssertQ<RemoteImage>("PresetIcon");

            // Passing this lets one handler serve many tiles. The ?. skips the call when no
            // handler is subscribed.
            tile.Clicked(() => TileClicked?.Invoke(this));
        }

        public void Set(string title, string iconUrl) {
            // A null title throws here. ToUpper uses the current culture, so "rally" shows as
            // "RALLY".
            presetTitle.text = title.ToUpper();
            presetIcon.Url   = iconUrl;
        }

        public void ToggleSelected(bool isCurrent) {
            // True adds the isCurrent class and false removes it, so repeating the same value
            // changes nothing.
            tile.EnableInClassList("isCurrent", isCurrent);
        }
    }
}
