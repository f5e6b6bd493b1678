/*
 * Preset tile with a title and a remotely loaded icon. A click raises TileClicked with the tile
 * itself, and ToggleSelected adds or removes the "isCurrent" style class to mark the current
 * preset.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Garage.Tiles;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.Assets.Scripts.UI.UIToolkit.Garage.Tiles
{
    public class SydenorPresetTile : TileClickScript
    {
        public event Action<SydenorPresetTile> TileClicked;
        
        private readonly Label presetTitle;
        private readonly RemoteImage presetIcon;

        public SydenorPresetTile(VisualElement root) : base(root)
        {
            presetTitle = root.AssertQ<Label>("PresetTitle");
            presetIcon = root.AssertQ<RemoteImage>("PresetIcon");
            
            // Passes the click callback to the base class's Set overload. The lambda hands over
            // this tile so that one handler can serve many tiles.
            Set(() =>
            {
                TileClicked?.Invoke(this);
            });
        }

        public void Set(string title, string iconUrl)
        {
            // Upper-cases the title, so a null title throws. Assigning Url leaves the icon loading
            // to RemoteImage.
            presetTitle.text = title.ToUpper();
            presetIcon.Url = iconUrl;
        }

        public void ToggleSelected(bool isCurrent)
        {
            tile.EnableInClassList("isCurrent", isCurrent);
        }
    }
}
