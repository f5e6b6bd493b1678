/*
 * Fills a content tile for a garage item. It shows the title, a blurred circular-masked copy of
 * the promo image behind the square background image, and a coin price badge when the item has a
 * price and is not owned. Under the title it shows either weight and aero rank rows or a clipped
 * description. Initialize creates the child views once, and Set fills them for each item and
 * requests a new layout. LayoutBackground and LayoutChildren then place the children relative to
 * the base class's backgroundImage and titleLabel. Clicking the tile opens the avatar preview
 * screen for the item's id.
 */
using Sydenor.Backend.NewContent.Content.Container;
using Sydenor.Backend.Training.Physics;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.UserProfile.AvatarSetup;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.NewContent.Tiles
{
    public class GarageItemTileView : AdvancedTileView, 
    ISettableTile<NewContentGarageItemTileContainer>
    {
        private const string CoinsBackgroundPath = "Images/Design3/Garage/part-price-background";
        private const string MaskPath = "Images/Design3/Masks/circular-mask";
        
        private const int ImageSize = 310;

        private UIMaskedCachedRawImageView backgroundMaskedImage;

        private UIImage coinsBackground;
        private UIImageLabel coinsCost;
        
        private PhysicalPropertyRankView weightRankView;
        private PhysicalPropertyRankView aeroRankView;
        
        private UILabel descriptionLabel;


        /// <summary>
        /// This hides the base Data with a typed view of it. If the base holds some other type, the
        /// `as` cast yields null.
        /// </summary>
        public new NewContentGarageItemTileContainer Data
        {
            get => base.Data as NewContentGarageItemTileContainer;
            set => base.Data = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            backgroundMaskedImage = Create<UIMaskedCachedRawImageView>(transform, nameof(backgroundMaskedImage));
            backgroundMaskedImage.MaskTexture = Resources.Load<Texture2D>(MaskPath);
            backgroundMaskedImage.Alpha = 0.6f;
            backgroundMaskedImage.Blurred = true;
            backgroundMaskedImage.RelativeBlurAmount = 0.075f;
            backgroundMaskedImage.Color = Colors.Clear;
            // The blurred image starts fully transparent and turns white only when its Loaded
            // event fires, so it is never seen before its texture is ready.
            backgroundMaskedImage.Loaded += () => backgroundMaskedImage.Color = Colors.White;
            
            weightRankView = Create<PhysicalPropertyRankView>(transform, nameof(weightRankView));
            weightRankView.IconSize = new Vector2(32f, 32f);
            weightRankView.DotSize = new Vector2(16f, 16f);
            weightRankView.IconSpacing = 26f;
            weightRankView.DotSpacing = 10f;
            
            aeroRankView = Create<PhysicalPropertyRankView>(transform, nameof(aeroRankView));
            aeroRankView.IconSize = new Vector2(32f, 32f);
            aeroRankView.DotSize = new Vector2(16f, 16f);
            aeroRankView.IconSpacing = 26f;
            aeroRankView.DotSpacing = 10f;

            // The coin label is created under coinsBackground.transform, so LayoutChildren
            // positions it in the badge's own coordinates.
            coinsBackground = Create<UIImage>(transform, null);
            coinsBackground.name = nameof(coinsBackground);
            coinsBackground.Sprite = Resources.Load<Sprite>(CoinsBackgroundPath);
	        coinsCost = ImageLabelFactory.Design3.Create(coinsBackground.transform, nameof(coinsCost), LabelStyles.Text24Bold, Resources.Load<Sprite>("Images/Design3/icon-coin"), Colors.Design3.Text.Accent, null, 28f);
	        descriptionLabel = LabelFactory.Design3.Create(transform, nameof(descriptionLabel), LabelStyles.Text20, Colors.Design3.Text.Muted);
            descriptionLabel.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            // The description stays hidden until Set finds that the item has no physical
            // properties.
            descriptionLabel.Hidden = true;
        }

        public void Set(NewContentGarageItemTileContainer dataContainer, UnitSystem unitSystem)
        {
            // The rank rows are hidden first and Data is still assigned. A container with a null
            // item therefore returns early with the rank rows hidden and every other child as the
            // previous Set left it.
            weightRankView.Hidden = true;
            aeroRankView.Hidden = true;

            Data = dataContainer;

            var item = dataContainer.Data;

            if (item == null) return;
            
            // The handler captures this item. It pushes the preview screen and loads it with a
            // one-element list holding the item id.
            OnButtonClick = () =>
            {
                var detailScreen = (AvatarPreviewScreen)Screens.Push(new AvatarPreviewScreenAddress());
                detailScreen.Controller.LoadWithPreviewPartIds(new System.Collections.Generic.List<string>{ item.Id });
            };
            
            SetTitle(item.Title);
            descriptionLabel.Text = item.Description;
            SetBackgroundImage(item.PromoImageUrl);

            // The URL is cleared and the colour reset to transparent before the new URL is
            // assigned, so the previous item's image does not stay visible while this one loads.
            // The Loaded handler from Initialize makes it visible again.
            backgroundMaskedImage.Url = null;
            backgroundMaskedImage.Color = Colors.Clear;
            backgroundMaskedImage.Url = item.PromoImageUrl;

            // Price is nullable, and the badge appears only when a price exists and the user does
            // not own the item.
            if (item.Price != null && !item.Owned)
            {
                coinsBackground.Hidden = false;
                coinsCost.Text = item.Price.Value.ToString();
                coinsCost.TrimSize();
            }
            else
            {
                coinsBackground.Hidden = true;
            }

            if (item.PhysicalProperties != null)
            {
                int weightRank = BikePhysicalModelProperties.GetWeightRank(item.PhysicalProperties, item.Category);
                int aeroRank = BikePhysicalModelProperties.GetAeroRank(item.PhysicalProperties, item.Category);
            
                // Each rank is scaled down to a 10-dot row using Math.Round's default banker's
                // rounding. For example, 47 becomes 4.7 and shows 5 filled dots, while 45 becomes
                // 4.5 and shows 4.
                weightRankView.Set(Type.Weight, 10, (int) System.Math.Round(weightRank / 10d));
                aeroRankView.Set(Type.Aero, 10, (int) System.Math.Round(aeroRank / 10d));

                weightRankView.Hidden = false;
                aeroRankView.Hidden = false;
                // The rank rows and the description share the same spot 24 units below the title,
                // so only one of them is shown at a time.
                descriptionLabel.Hidden = true;
            }
            else
            {
                descriptionLabel.Hidden = false;
            }
            
            NeedsLayoutChildren = true;
        }

        protected override void LayoutBackground()
        {
            base.LayoutBackground();
            // Moving the masked image to the first sibling makes it draw behind every other child
            // of the tile.
            backgroundMaskedImage.SetAsFirstSibling();
            backgroundImage.Size = new Vector2(ImageSize, ImageSize);
            backgroundImage.CenterX = CenterX;
            backgroundImage.Top = 0;
            
            // The 600-unit blurred image is centred on the 310-unit background image, so it spills
            // well beyond it on every side.
            backgroundMaskedImage.Size = new Vector2(600, 600);
            backgroundMaskedImage.Center = backgroundImage.Center;
            backgroundGradient.Height = Height;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            coinsCost.TrimSize();
            // The badge pads the cost label by 48 units horizontally and 12 vertically. A 100 by
            // 30 label gives a 148 by 42 badge, placed 16 units above the title and 24 units from
            // the right edge.
            coinsBackground.Size = new Vector2(coinsCost.Width + 48, coinsCost.Height + 12);
            coinsBackground.Bottom = titleLabel.Top - 16;
            coinsBackground.Right = Width - 24f;
            coinsCost.Center = coinsBackground.Size / 2;
            
            aeroRankView.TrimSize();
            // The aero row goes first, and the weight row sits 6 units below it, both aligned with
            // the title's left edge.
            aeroRankView.Top = titleLabel.Bottom + 24;
            aeroRankView.Left = titleLabel.Left;
            
            weightRankView.TrimSize();
            weightRankView.Top = aeroRankView.Bottom + 6;
            weightRankView.Left = aeroRankView.Left;
            
            // The description is trimmed to the tile width minus 24 units on each side. Its height
            // is then capped at 112 units, and the ellipsis overflow mode marks any cut-off text.
            descriptionLabel.TrimSize(Width - 2 * 24f);
            descriptionLabel.Height = Mathf.Min(descriptionLabel.Height, 112f);
            descriptionLabel.Left = titleLabel.Left;
            descriptionLabel.Top = titleLabel.Bottom + 24;
        }
    }
}
