/*
 * Shows a loading skeleton tile with no background image: a shared three-stop gradient overlay
 * covers the whole tile and is moved above the other children on each layout.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using PeldaRia.Utils.Drawing;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles
{
    public class PlaceholderTileView : BaseTileView
    {
        protected global::PeldaRia.UI.UIRawImageView loadingOverlay;
        private static Texture2D loadingGradient;
        protected override bool ShowBackground => false;

        /// <summary>
        /// Created on first access and kept in a static field, so every placeholder tile shares one
        /// texture.
        /// </summary>
        protected Texture2D LoadingGradientTexture => loadingGradient ?? (loadingGradient = Graphics2DUtils.CreateLinearGradientTexture(
            840, 556,
            new Vector2(84, 556),
            new Vector2(932.4f, 161.24f),
            new[] { Colors.Design3.LoadingSkeleton1, Colors.Design3.LoadingSkeleton2, Colors.Design3.LoadingSkeleton1 }));

        protected override void Initialize()
        {
            base.Initialize();
            loadingOverlay = Create<UIRawImageView>(transform);
            loadingOverlay.name = "loadingOverlay";
            loadingOverlay.Texture = LoadingGradientTexture;
            loadingOverlay.Active = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            LayoutLoadingOverlay();
        }

        protected void LayoutLoadingOverlay()
        {
            // Moving the overlay to the last sibling on every layout keeps it drawn over the other
            // children, including any added after Initialize.
            loadingOverlay.SetAsLastSibling();
            loadingOverlay.Width = Width;
            loadingOverlay.Height = Height;
            loadingOverlay.Left = 0;
            loadingOverlay.Top = 0;
        }
    }
}
