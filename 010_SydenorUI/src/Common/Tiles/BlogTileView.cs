/*
 * A tile with no background image layers; SetMock gives it a fixed title and asks for a new
 * layout.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Tiles
{
    public class BlogTileView : AdvancedTileView
    {
        protected override bool ShowBackground => false;

        public void SetMock()
        {
            SetTitle("Mock Article");
            NeedsLayoutChildren = true;
        }
    }
}
