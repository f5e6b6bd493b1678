/*
 * A tile that pushes its view model's target address onto the screen stack when clicked. Its
 * template depends on the size type, and Set only wires up analytics, the click and child picking.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class ShowMoreTile : Tile
    {
        public ShowMoreTile(TileSizeType sizeType, AddressRedirectionViewModel data = null) : this(
            UitkTileAssets.GetShowMoreTile(sizeType).CloneTree(), data)
        {
        }

        public ShowMoreTile(VisualElement root, AddressRedirectionViewModel data = null) : base(root)
        {
            if (data != null) Set(data);
        }

        public void Set(AddressRedirectionViewModel data)
        {
            Analytics = data.Analytics;
            ClickAction = () => { Screens.Push(data.TargetAddress); };
            Root.DeactivateChildrenPicking();
        }
    }
}
