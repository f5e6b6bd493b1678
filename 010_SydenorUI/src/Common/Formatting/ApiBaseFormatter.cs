/*
 * Turns one value into localized text plus an optional icon, and builds the UI element that shows
 * it. The constructor captures the user's unit system and resolves the caption through I18n. A
 * subclass supplies only GetFormattedValue, which every Create method calls to fill its label.
 * CreateValueView chooses a plain label, an icon-left image label or a tile attribute view. The
 * two icon variants size and tint the sprite from CreateSprite by the same rules.
 */
using Caliburn.Micro;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Common.Formatting
{
    public abstract class ApiBaseFormatter
    {
        public bool ShouldShow { get; set; } = true;
        protected readonly UnitSystem UnitSystem;

        protected ApiBaseFormatter(string localazyKey, string iconUrl = null, Color? textColor = null)
        {
            // The unit system is read from the current user once, when the formatter is built, so
            // a later profile change does not reach an existing formatter.
            UnitSystem = IoC.Get<Backend.User.IUserProfileManager>().GetUser().UnitSystem;
            SetLocalazyKey(localazyKey);
            IconUrl = iconUrl;
            TextColor = textColor ?? Color.white;
        }

        public string IconUrl { get; }

        public Color TextColor { get; }

        public string LocalizedText { get; private set; }

        public ApiBaseFormatter SetLocalazyKey(string localazyKey)
        {
            // A null or empty key leaves LocalizedText as it was, so a formatter built without a
            // key keeps a null caption. Returning this lets the call be chained.
            if (!string.IsNullOrEmpty(localazyKey))
            {
                LocalizedText = I18n.Get(localazyKey);
            }

            return this;
        }

        public virtual Sprite CreateSprite()
        {
            // IconUrl is a path under a Resources folder. With no path there is no sprite, and the
            // image views below then get a null sprite.
            return IconUrl == null ? null : Resources.Load<Sprite>(IconUrl);
        }

        public SubtitleAttributeView CreateSubtitleAttributeView(Transform transform)
        {
            var regularItem = UIRect.Create<SubtitleAttributeView>(transform, "SubtitleAttributeView");

            // With an icon the caption text is not shown. Without one, the localized caption takes
            // the icon's place beside the value.
            if (IconUrl != null)
                regularItem.Set(Resources.Load<Sprite>(IconUrl), GetFormattedValue());
            else
                regularItem.Set(LocalizedText, GetFormattedValue());

            return regularItem;
        }

        public virtual UIRect CreateValueView(Transform transform, LabelStyle style, Color textColor, bool showIcon = true, float iconHeight = -1f, Color iconColor = new Color(), IconPosition iconPosition = IconPosition.Left)
        {
            // Without the icon, the height, icon color and position arguments are ignored. Any
            // position other than Left goes to the tile attribute view.
            if (!showIcon) return CreateLabel(transform, style, textColor);

            return iconPosition == IconPosition.Left ? CreateImageLabel(transform, style, textColor, iconHeight, iconColor) : CreateTileAttributeView(transform, style, textColor, iconHeight, iconColor);
        }

        TileAttributeView CreateTileAttributeView(Transform transform, LabelStyle style, Color textColor, float iconHeight = -1f, Color iconColor = new Color())
        {
            var tileAttributeView = UIRect.Create<TileAttributeView>(transform, "valueLabel");
            LabelFactory.Design3.Style(tileAttributeView.Label, style, textColor);
            tileAttributeView.Space = 8f;
            tileAttributeView.Image.Sprite = CreateSprite();

            // Sizing is skipped when the native height is zero, which keeps the division below
            // defined.
            if (tileAttributeView.Image.NativeSize.y != 0.0)
            {
                // A positive iconHeight scales the sprite to that height and keeps its aspect
                // ratio: a 64 by 32 native image with iconHeight 16 becomes 32 by 16. Otherwise
                // the icon shows at half its native size.
                tileAttributeView.Image.Size = iconHeight > 0 ? new Vector2(tileAttributeView.Image.NativeSize.x * (iconHeight / tileAttributeView.Image.NativeSize.y), iconHeight) : tileAttributeView.Image.NativeSize * 0.5f;
            }

            // The default Color, with every channel zero, means no color was passed and gives the
            // active icon color. Fully transparent black therefore can't be asked for.
            tileAttributeView.Image.Color = iconColor != new Color() ? iconColor : Colors.Design3.Icon.Active;
            tileAttributeView.Label.Text = GetFormattedValue();
            // Width is trimmed after the text is set, so it fits the final value.
            tileAttributeView.TrimWidth();
            tileAttributeView.NeedsLayoutChildren = true;
            tileAttributeView.HorizontalAlignment = HorizontalAlignment.Center;
            tileAttributeView.Label.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            return tileAttributeView;
        }
        public UIImageLabel CreateImageLabel(Transform transform, LabelStyle style, Color textColor, float iconHeight = -1f, Color iconColor = new Color(), float space = 16f)
        {
            // The space between icon and text defaults to 16 here, against a fixed 8 in the tile
            // view.
            var imageLabel = LabelFactory.Design3.CreateImageLabel(transform, "valueLabel", style, textColor, GetFormattedValue(), CreateSprite(), new Vector2());

            imageLabel.Space = space;
            
            if (imageLabel.Image.NativeSize.y != 0.0)
            {
                imageLabel.Image.Size = iconHeight > 0 ? new Vector2(imageLabel.Image.NativeSize.x * (iconHeight / imageLabel.Image.NativeSize.y), iconHeight) : imageLabel.Image.NativeSize * 0.5f;
            }

            imageLabel.Image.Color = iconColor != new Color() ? iconColor : Colors.Design3.Icon.Active;
            imageLabel.HorizontalAlignment = HorizontalAlignment.Left;
            imageLabel.Label.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            // Trimming comes last, after text, icon size and overflow mode are in place, so it
            // measures the final content.
            imageLabel.TrimSize();
            return imageLabel;
        }

        UILabel CreateLabel(Transform transform, LabelStyle style, Color textColor)
        {
            var label = LabelFactory.Design3.Create(transform, "valueLabel", style, textColor, GetFormattedValue());
            label.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Left;
            label.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            label.TrimSize();
            return label;
        }

        /// <summary>
        /// Called afresh by each Create method, so each view gets the value as it is at that
        /// moment.
        /// </summary>
        public abstract string GetFormattedValue();
    }
}
