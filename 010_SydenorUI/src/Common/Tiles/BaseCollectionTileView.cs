/*
 * Lays out a collection tile with a shared gradient shadow behind the content, a transparent
 * background, an empty-state overlay, and a collection icon plus name and count labels. Initialize
 * creates all of these children once. On each pass, LayoutChildren sizes the shadow, background
 * and empty view. While the empty view is active, clicks are ignored.
 */
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Drawing;
using UnityEngine;
using LabelStyles = Sydenor.UI.Common.Styles.LabelStyles;
using TextOverflowMode = TMPro.TextOverflowModes;

namespace Sydenor.UI.Common.Tiles
{
    public class BaseCollectionTileView : BaseTileView
    {
        protected const float InsetVertical = 24f;
        protected const float InsetHorizontal = 16f;
        protected const float Spacing = 8f;
        protected const float NormalIconSize = 28f;
        
        protected CollectionEmptyView emptyView;

        protected CollectionIcon collectionIcon;
        protected UILabel collectionLabel;
        protected UILabel countLabel;

        protected UIRawImageView shadow;

        /// <summary>
        /// Static, so all instances share one texture that InitTextures builds once.
        /// </summary>
        private static Texture2D shadowGradientTexture;

        protected override float BackgroundBottomMargin => 0f;
        
        public override void OnClicked()
        {
            // While the empty state shows, the base click handling is skipped.
            if (this.emptyView.Active)
            {
                return;
            }

            base.OnClicked();
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitTextures();
            this.MaskChildren = false;
            this.shadow = UIRect.Create<UIRawImageView>(this.transform, nameof(this.shadow));
            this.shadow.Texture = shadowGradientTexture;
            this.collectionIcon = UIRect.Create<CollectionIcon>(this.transform, nameof(this.collectionIcon));
            // The icon starts hidden at 28 by 28.
            this.collectionIcon.Size = new Vector2(NormalIconSize, NormalIconSize);
            this.collectionIcon.Active = false;

            this.collectionLabel = LabelFactory.Design3.Create(this.transform, nameof(this.collectionLabel), LabelStyles.Display32, Colors.Design3.Text.Default);
            this.collectionLabel.Alignment = TextAnchor.MiddleLeft;
            this.collectionLabel.OverflowMode = TextOverflowMode.Truncate;
            
            this.countLabel = LabelFactory.Design3.Create(this.transform, nameof(this.countLabel), LabelStyles.Text18Bold, Colors.Design3.Text.Default);
            this.countLabel.Alignment = TextAnchor.MiddleLeft;
            this.countLabel.OverflowMode = TextOverflowMode.Truncate;

            this.emptyView = UIRect.Create<CollectionEmptyView>(this.transform, nameof(this.emptyView));
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            this.LayoutShadow();
            this.LayoutBackground();
            this.LayoutEmptyView();
        }

        /// <summary>
        /// Runs the base background layout, then forces the color to clear on every pass,
        /// overriding whatever the base set.
        /// </summary>
        protected override void LayoutBackground()
        {
            base.LayoutBackground();
            this.BackgroundColor = Colors.Clear;
        }
        
        /// <summary>
        /// Moved to first sibling so Unity draws it behind the other children. It is offset 12 from
        /// the top and left and is 12 shorter than the tile.
        /// </summary>
        protected void LayoutShadow()
        {
            this.shadow.SetAsFirstSibling();
            this.shadow.Width = this.Width;
            this.shadow.Height = this.Height - 12;
            this.shadow.Top = 12;
            this.shadow.Left = 12;
        }
        
        /// <summary>
        /// Fills the tile from its origin, 12 shorter, matching the shadow's height.
        /// </summary>
        protected void LayoutEmptyView()
        {
            this.emptyView.Width = this.Width;
            this.emptyView.Height = this.Height - 12;
            this.emptyView.Position = Vector2.zero;
        }
        
        /// <summary>
        /// Builds the texture only while the static field is null: 1 pixel wide, as tall as a small
        /// tile, and graded vertically between the two shadow colors.
        /// </summary>
        private static void InitTextures()
        {
            if (shadowGradientTexture == null)
            {
                shadowGradientTexture = Graphics2DUtils.CreateVerticalLinearGradientTexture(1, (int) Measures.Tiles.SmallTileSize.y, new []
                {
                    Colors.Design3.CollectionShadow1,
                    Colors.Design3.CollectionShadow2
                });
            }
        }
    }
}
