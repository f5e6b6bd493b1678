/*
 * A single reward tile: a centered, word-wrapped label under a 280-unit square image. The image is
 * either a sprite icon or a URL-loaded cached image that starts with a shared placeholder texture.
 * Both Set overloads fill the label and image and then call TrimSize. TrimSize fixes the tile at
 * 440 wide and 390 tall, and the layout then stacks image and label, centered vertically.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using TMPro;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.CompletionScreen
{
    public class RewardView : UIRect
    {
        public UILabel Label { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();

            InitTextures();

            Label = LabelFactory.Design3.Create(
                transform,
                "Label",
                LabelStyles.Text64ExtraBold,
                Colors.Design3.Text.Default);

            Label.Alignment = TextAnchor.MiddleCenter;
            Label.EnableWordWrapping = true;
            Label.OverflowMode = TextOverflowModes.Ellipsis;

            icon = Create<UIImage>(transform, "icon");
            cachedImage = Create<UICachedRawImageView>(transform, "cachedImage");
            cachedImage.Texture = defaultIconTexture;

            // Both image views share one size, so whichever is visible fills the same square.
            icon.Size = cachedImage.Size = new Vector2(ImageSize, ImageSize);
        }

        public void TrimSize()
        {
            Width = PreferredWidth;
            Label.Width = Width;
            // Label height follows the text, capped at 94. The tile height always reserves the
            // full 94: 280 + 94 + 16 = 390.
            Label.Height = Mathf.Min(Label.TextComponent.preferredHeight, MaxLabelSize);
            Height = ImageSize + MaxLabelSize + Space;
            NeedsLayoutChildren = true;
        }

        public void Set(string text, string imageUrl)
        {
            Label.Text = text;
            cachedImage.Url = imageUrl;
            TrimSize();
        }

        public void Set(string text, Sprite sprite)
        {
            Label.Text = text;
            icon.Sprite = sprite;
            TrimSize();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Centers the image-plus-label stack vertically. For example, a 60-high label gives
            // (390 - 60 - 16 - 280) / 2 = 17, so the label bottom sits at 373.
            var offset = (Height - Label.Height - Space - ImageSize) / 2;
            Label.CenterX = Width * 0.5f;
            Label.Bottom = Height - offset;

            icon.CenterX = cachedImage.CenterX = Width * 0.5f;
            icon.Bottom = cachedImage.Bottom = Label.Top - Space;

            // The cached image shows only when no sprite is set, and the sprite icon hides in that
            // case. A sprite set through the second overload therefore wins.
            cachedImage.Active = icon.Hidden = (icon.Sprite == null);
        }

        private static void InitTextures()
        {
            // The placeholder is loaded on first use and shared by all tiles through the static
            // field.
            if (defaultIconTexture is null)
            {
                defaultIconTexture = Resources.Load<Texture>(DefaultIconPath);
            }
        }

        private const string DefaultIconPath = "Images/Design3/CompletionScreen/jersey-placeholder";

        private static Texture defaultIconTexture;

        private UIImage icon;

        private UICachedRawImageView cachedImage;

        private const float PreferredWidth = 440f;

        private const float ImageSize = 280f;

        private const float MaxLabelSize = 94f;

        private const float Space = 16f;
    }
}
