/*
 * Builds the shared base for tiles: a background image, a gradient over it, and a dimmer overlay,
 * which are created once in Initialize and sized on every layout pass. A subclass that overrides
 * ShowBackground to false gets only the dimmer, and SetBackgroundImage then refuses with a
 * warning. The placeholder and gradient textures are static, created on the first Initialize, and
 * shared by every instance. A click runs whatever OnButtonClick holds at that moment, and
 * selection raises Selected. Width decides the size class: above 600 is large, above 300 up to 600
 * is medium, and anything else is small; the class picks the gradient and the bottom margin.
 */
using System;
using Sydenor.Backend.Content.Container;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.LottieLib;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Utils.Drawing;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Tiles
{
    public class BaseTileView : UIView, ISelectHandler
    {
        protected const string PlaceholderImagePath = "Images/Design3/image-route-placeholder";
        private static Texture2D defaultBackgroundTexture;

        /// <summary>
        /// The texture shown while no remote image is loaded; Initialize and SetBackgroundImage put
        /// it back before a new URL is applied.
        /// </summary>
        protected Texture2D backgroundTexture = defaultBackgroundTexture;
        protected Color DefaultBackgroundColor = Colors.Design3.NonContextual.DarkInkBlue.Default;

        protected static Texture2D gradientSmall;
        protected static Texture2D gradientLarge;
        protected UICachedRawImageView backgroundImage;
        private UIView backgroundDimmerOverlay;
        protected UIRawImageView backgroundGradient;

        /// <summary>
        /// Large tiles get the 840x480 diagonal gradient; other tiles get the 1-pixel-wide vertical
        /// strip that fades from clear to dark blue, stretched to the tile width.
        /// </summary>
        protected virtual Texture2D BackgroundGradientTexture => LargeTile ? gradientLarge : gradientSmall;

        /// <summary>
        /// Example: Width 840 is large, 400 is medium, and 300 is neither, because both checks are
        /// strict.
        /// </summary>
        protected bool LargeTile => Width > 600;
        protected bool MediumTile => (Width > 300) && !LargeTile;
        /// <summary>
        /// Height kept free below the image and gradient on non-large tiles; layout subtracts it
        /// from Height.
        /// </summary>
        protected virtual float BackgroundBottomMargin => LargeTile ? 0 : 150;
        protected virtual bool ShowBackground => true;

        public virtual bool ContentReady => true;
        
        public Func<bool> DimmedBackground { get; set; }
        /// <summary>
        /// Evaluated again on every layout, so the delegate can change its answer between passes; a
        /// null delegate means the tile is not dimmed.
        /// </summary>
        protected virtual bool DimBackground => DimmedBackground?.Invoke() ?? false;

        public ITileContainer Data { get; protected set; }

        public Action Selected;

        /// <summary>
        /// Returns the graphic a button should tint: the tile's own ImageComponent when there are
        /// no background layers, otherwise the RawImage of the background image.
        /// </summary>
        public Graphic ButtonTargetGraphic
        {
            get
            {
                if (!ShowBackground)
                    return ImageComponent;
                
                return backgroundImage.RawImage.GetComponent<RawImage>();
            }
        }

        protected Action OnButtonClick;

        public virtual void OnClicked()
        {
            OnButtonClick?.Invoke();
        }

        /// <summary>
        /// Replaces any earlier click action; the closure captures the address and pushes it on
        /// every click.
        /// </summary>
        protected void SetDetailPageAddress(IScreenAddress address)
        {
            OnButtonClick = () => { ScreenSystem.Screens.Push(address); };
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitTextures();

            if (ShowBackground)
            {
                backgroundImage = Create<UICachedRawImageView>(transform, "backgroundImage");
                backgroundImage.Url = null;
                // The texture's aspect ratio drives LayoutBackgroundToAspectRatio, so a finished
                // load must trigger a fresh layout.
                backgroundImage.Loaded += () => { NeedsLayoutChildren = true; };
                backgroundImage.Texture = backgroundTexture;
                
                backgroundGradient = Create<UIRawImageView>(transform, "backgroundGradient");
                backgroundGradient.Texture = BackgroundGradientTexture;
            }
            
            backgroundDimmerOverlay = Create<UIView>(transform, "backgroundDimmerOverlay");
            backgroundDimmerOverlay.BackgroundColor = Colors.Design3.SmallTileChallengeGradient;
            // The gradient was created at index 1, so moving the dimmer to index 1 puts it between
            // the image and the gradient; without a background, index 0 puts it behind every child
            // added later.
            backgroundDimmerOverlay.SetSiblingIndex(ShowBackground ? 1 : 0); // First sibling is background image
            backgroundDimmerOverlay.Active = false;
            
            MaskChildren = true;
        }
        
        /// <summary>
        /// Each null check makes repeated calls cost nothing; the first call creates the three
        /// textures for all tiles.
        /// </summary>
        private static void InitTextures()
        {
            if (defaultBackgroundTexture is null)
                defaultBackgroundTexture = Resources.Load<Texture2D>(PlaceholderImagePath);

            if (gradientLarge is null)
            {
                gradientLarge = Graphics2DUtils.CreateLinearGradientTexture(
                    840, 480,
                    new Vector2(170, 140),
                    new Vector2(400, 660),
                    new[] { Colors.Design3.LargeTileGradient1, Colors.Design3.LargeTileGradient2 });
            }

            if (gradientSmall is null)
            {
                gradientSmall = Graphics2DUtils.CreateVerticalLinearGradientTexture(
                    1, 406,
                    new[] { Colors.Clear, Colors.Design3.NonContextual.DarkInkBlue.Default });
            }
        }

        public void ClearBackgroundImage()
        {
            if (ShowBackground)
                SetBackgroundImage(null);
        }

        protected void SetBackgroundImage(string imageUrl)
        {
            if (!ShowBackground)
            {
                log.Warn(
                    $"Tile of type \"{GetType().Name}\" is trying to set background, while it specified \"ShowBackground\" = false!");
                return;
            }

            // Putting the placeholder texture back means the previous image is not shown while the
            // new URL loads.
            backgroundImage.Url = null; // clear called first to start downloading the new image after the clear operation
            backgroundImage.Texture = backgroundTexture;
            backgroundImage.Url = imageUrl;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            LayoutBackground();
        }

        protected virtual void LayoutBackground()
        {
            // The colour and the dimmer are updated even when ShowBackground is false; only the
            // image and gradient steps are skipped.
            BackgroundColor = DefaultBackgroundColor;
            
            backgroundDimmerOverlay.Active = DimBackground;
            backgroundDimmerOverlay.Size = Size;
            backgroundDimmerOverlay.Position = Vector2.zero;

            if (!ShowBackground)
                return;
            
            LayoutBackgroundToAspectRatio();

            backgroundGradient.Texture = BackgroundGradientTexture;
            backgroundGradient.Width = Width;
            // The clamp keeps the height from going negative: a 100-high small tile would
            // otherwise get 100 - 150 = -50.
            backgroundGradient.Height = Mathf.Clamp(Height - BackgroundBottomMargin, 0, 9999);
            backgroundGradient.Left = 0;
            backgroundGradient.Top = 0;
        }

        /// <summary>
        /// Scales the image to cover the area above the bottom margin without distortion. Example:
        /// a 500x400 small tile gives a 500x250 container (ratio 2); a square texture (ratio 1)
        /// gets height 500/1 = 500 and width 500, and it is then bottom-aligned at 250, so the
        /// extra height is cropped at the top.
        /// </summary>
        protected void LayoutBackgroundToAspectRatio()
        {
            if (!ShowBackground)
                return;

            // With no size or no texture there is no ratio to compute, so the image simply fills
            // the tile.
            if ((Height <= 0) || (Width <= 0) || backgroundImage.Texture == null)
            {
                backgroundImage.Size = Size;
                backgroundImage.Position = Vector2.zero;
                return;
            }

            // The clamps keep containerHeight at least 1, which guards the containerRatio
            // division.
            var containerWidth = Mathf.Clamp(Width, 1, 9999);
            var containerHeight = Mathf.Clamp(Height - BackgroundBottomMargin, 1, 9999);

            var containerRatio = containerWidth / containerHeight;
            var textureRatio = (float) backgroundImage.Texture.width / backgroundImage.Texture.height;
            var targetWidth = containerWidth;
            var targetHeight = containerHeight;

            if (textureRatio > containerRatio)
                targetWidth = textureRatio * containerHeight;
            else
                targetHeight = containerWidth / textureRatio;

            backgroundImage.Width = targetWidth;
            backgroundImage.Height = targetHeight;
            backgroundImage.CenterX = Width / 2;
            backgroundImage.CenterY = containerHeight / 2;

            // When the texture is relatively taller than the container, non-large tiles align it
            // to the bottom so the crop falls on the top; large tiles stay centered.
            if (!LargeTile && (textureRatio < containerRatio))
            {
                backgroundImage.Bottom = containerHeight;
            }
        }

        /// <summary>
        /// Unity's EventSystem calls this when the tile gains selection.
        /// </summary>
        public void OnSelect(BaseEventData eventData) => Selected?.Invoke();
    }
}
