/*
 * Shows an empty-collection panel: a gradient placeholder background, an optional icon, a title, a
 * wrapped description, and an optional localized link with an icon. The Set overloads fill the
 * texts and hide the icon when no sprite or URL is given. SetLink shows the link only for a
 * non-empty URL on targets other than tvOS. The link starts hidden. LayoutChildren stacks the
 * visible parts from the top and then shifts everything so the stack is centered vertically.
 */
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class CollectionEmptyView : UIView
    {
        private const float IconSize = 48;
        private const float InsetHorizontal = 16;
        private const float TitleTopMargin = 24;
        private const float TitleBottomMargin = 16;

        private static Texture2D placeholderGradientTexture;
        private UIRawImageView placeholderBackground;

        protected CollectionIcon icon;
        protected UILabel titleLabel;
        protected UILabel descriptionLabel;
        protected UILabel linkText;
        protected UIImage linkIcon;

        /// <summary>
        /// True only when the panel is active and the link is shown.
        /// </summary>
        public bool LinkActive => Active && linkText.Active;

        public void Set(string title, string description, Sprite iconSprite)
        {
            // CollectionIcon.SetIcon returns early for a null sprite, so hiding the icon here is
            // what clears it.
            icon.Active = iconSprite != null;
            icon.SetIcon(iconSprite);
            titleLabel.Text = title;
            descriptionLabel.Text = description;

            NeedsLayoutChildren = true;
        }

        public void Set(string title, string description, string iconUrl)
        {
            // The icon is shown as soon as a URL is given; the image itself appears once
            // CollectionIcon's cached view reports that it has loaded.
            icon.Active = iconUrl != null;
            icon.SetIcon(iconUrl);
            titleLabel.Text = title;
            descriptionLabel.Text = description;

            NeedsLayoutChildren = true;
        }

        public void SetLink(string url)
        {
            // The URL only controls visibility; it is not stored, and the text is looked up again
            // on each call.
            linkText.Text = I18n.Get("WorkoutCollectionTileMoreLink");

            if (string.IsNullOrEmpty(url) || AppConfig.TargetPlatform.TvOsOrEditorTvOs)
                linkText.Active = linkIcon.Active = false;
            else
                linkText.Active = linkIcon.Active = true;

            NeedsLayoutChildren = true;
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitTextures();

            placeholderBackground = Create<UIRawImageView>(transform, "placeholderBackground");
            placeholderBackground.Texture = placeholderGradientTexture;

            icon = Create<CollectionIcon>(transform, "icon");
            icon.Color = Colors.Design3.Text.Subtle;

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Display32, Colors.Design3.Text.Subtle, "Collection");
            titleLabel.Alignment = TextAnchor.MiddleCenter;
            titleLabel.OverflowMode = TextOverflowModes.Truncate;

            descriptionLabel = LabelFactory.Design3.Create(transform, "descriptionLabel", LabelStyles.Text18Bold, Colors.Design3.Text.Subtle, "This collection is empty");
            descriptionLabel.Alignment = TextAnchor.UpperCenter;
            descriptionLabel.EnableWordWrapping = true;

            linkText = LabelFactory.Design3.Create(transform, "linkText", LabelStyles.Text20Bold.With(null, null, FontStyles.UpperCase), Colors.Design3.Link.Rest, I18n.Get("WorkoutCollectionTileMoreLink"));

            linkIcon = Create<UIImage>(transform, "linkIcon");
            linkIcon.Size = new Vector2(28, 28);
            linkIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-hyperlink");
            linkIcon.Color = Colors.Design3.Link.Rest;

            linkText.Active = linkIcon.Active = false;
        }
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            placeholderBackground.Size = Size;
            placeholderBackground.Position = Vector2.zero;

            icon.Size = new Vector2(IconSize, IconSize);
            icon.CenterX = Width / 2f;
            icon.Top = 0;
            
            titleLabel.TrimSize(Width - (2 * InsetHorizontal));
            titleLabel.CenterX = Width / 2f;
            // Without an icon, the title starts at the top.
            titleLabel.Top = icon.Active ? icon.Bottom + TitleTopMargin : 0f;

            descriptionLabel.TrimSize(Width - (2 * InsetHorizontal));
            descriptionLabel.CenterX = Width / 2f;
            descriptionLabel.Top = titleLabel.Bottom + TitleBottomMargin;

            linkText.TrimSize();
            // The text, the gap and the icon are centered as one unit. Example: Width 400, text
            // 150, icon 28 gives a total of 194 and Left = 103.
            var totalWidth = linkText.Width + InsetHorizontal + linkIcon.Width;
            // The link goes below the description, or below the title when the description is
            // empty.
            linkText.Top = TitleBottomMargin + (string.IsNullOrEmpty(descriptionLabel.Text) ? titleLabel.Bottom : descriptionLabel.Bottom);
            linkText.Left = (Width - totalWidth) / 2f;

            linkIcon.CenterY = linkText.CenterY;
            linkIcon.Left = linkText.Right + InsetHorizontal;

            // Centering uses the bottom of the last visible element, so a hidden link does not add
            // height.
            var contentHeight = linkText.Active ? linkText.Bottom : (string.IsNullOrEmpty(descriptionLabel.Text) ? titleLabel.Bottom : descriptionLabel.Bottom);
            // Example: Height 500 with content ending at 300 gives deltaTop 100, which is applied
            // to every child, hidden ones too.
            var deltaTop = (Height - contentHeight) / 2f;

            icon.Top += deltaTop;
            titleLabel.Top += deltaTop;
            descriptionLabel.Top += deltaTop;
            linkText.Top += deltaTop;
            linkIcon.Top += deltaTop;
        }

        /// <summary>
        /// Creates a separate static texture with the same gradient parameters as the placeholder
        /// tile's loading overlay; it is created only once, on first use.
        /// </summary>
        private static void InitTextures()
        {
            if (placeholderGradientTexture is null)
            {
                placeholderGradientTexture = global::PeldaRia.Utils.Drawing.Graphics2DUtils.CreateLinearGradientTexture(
                    840, 556,
                    new Vector2(84, 556),
                    new Vector2(932.4f, 161.24f),
                    new[] { Colors.Design3.LoadingSkeleton1, Colors.Design3.LoadingSkeleton2, Colors.Design3.LoadingSkeleton1 } );
            }
        }
    }
}
