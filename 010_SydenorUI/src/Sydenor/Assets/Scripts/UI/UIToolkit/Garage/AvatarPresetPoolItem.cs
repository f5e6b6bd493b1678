/*
 * Links one reusable tile and its element to the data index it currently shows.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.Assets.Scripts.UI.UIToolkit.Garage
{
    public class AvatarPresetPoolItem
    {
        public AvatarPresetTile Tile { get; set; }
        public int DataIndex { get; set; }
        public VisualElement Element { get; set; }
    }
}
