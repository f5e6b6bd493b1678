/*
 * Creates and styles text labels. The first four Create overloads all end in the one taking a TMP
 * font; the FontTypeFace versions look the font up through Fonts.GetFont by size and face. That
 * final overload applies SetStyle, middle-center alignment and TrimSize. Design3 instead copies
 * font, size, style, alignment and character spacing from a LabelStyle, and also builds image
 * labels with an optional icon.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Factories
{
    public static class LabelFactory
    {
        public static readonly Color DefaultColor = Colors.White;
        public const FontStyles DefaultFontStyle = FontStyles.Normal;

        public static UILabel Create(Transform parent, int fontSize = 16, 
            FontTypeFace typeFace=FontTypeFace.Proportional)
        {
            return Create(parent, null, fontSize, typeFace);
        }

        public static UILabel Create(Transform parent, int fontSize, TMP_FontAsset font)
        {
            return Create(parent, null, fontSize, font);
        }

        public static UILabel Create(Transform parent, string text, int fontSize = 16,
            FontTypeFace typeFace = FontTypeFace.Proportional)
        {
            var font = Fonts.GetFont(fontSize, typeFace);
            return Create(parent, text, fontSize, font);
        }

        /// <summary>
        /// A null text leaves the new label's text untouched. TrimSize runs after font and size are
        /// set, so the size fits the styled text.
        /// </summary>
        public static UILabel Create(Transform parent, string text, int fontSize, TMP_FontAsset font)
        {
            var label = UIRect.Create<UILabel>(parent);
            
            if (text != null)
            {
                label.Text = text;
            }
            
            label.Color = DefaultColor;
            SetStyle(label, fontSize, font);
            label.Alignment = TextAnchor.MiddleCenter;
            label.TrimSize();

            return label;
        }
        
        public static void SetStyle(UILabel label, int fontSize = 16, 
            FontTypeFace typeFace=FontTypeFace.Proportional)
        {
            var font = Fonts.GetFont(fontSize, typeFace);
            SetStyle(label, fontSize, font);
        }

        /// <summary>
        /// Always resets color to the white DefaultColor, so callers wanting another color must set
        /// it afterwards, as InputFieldFactory does.
        /// </summary>
        public static void SetStyle(UILabel label, int fontSize, TMP_FontAsset font)
        {
            label.Color     = DefaultColor;
            label.Font      = font;
            label.FontSize  = fontSize;
            label.FontStyle = DefaultFontStyle;
        }

        public static class Design3
        {
            public static UILabel Create(Transform parent, string name, LabelStyle style, Color color, string text=null)
            {
                // Text is assigned even when null, unlike the outer Create.
                var label = UIRect.Create<UILabel>(parent, name);
                label.Text = text;
                Style(label, style, color);
                label.TrimSize();
                return label;
            }

            public static UIImageLabel CreateImageLabel(Transform parent, string name, LabelStyle style, 
                Color color, string text, string iconUrl)
            {
                // The icon path is loaded through Resources.Load; a null path passes no sprite, so
                // no icon is set.
                return CreateImageLabel(parent, name, style, color, text,
                    iconUrl != null ? Resources.Load<Sprite>(iconUrl) : null);
            }

            public static UIImageLabel CreateImageLabel(Transform parent, string name, LabelStyle style, 
                Color color, string text=null, Sprite iconSprite=null, Vector2 iconSize=default)
            {
                var label = UIRect.Create<UIImageLabel>(parent, name);
                label.Text = text;
                if (iconSprite != null)
                {
                    label.Sprite = iconSprite;
                    // A zero iconSize means half the sprite's native size; for example, a 64x64
                    // native image is shown at 32x32.
                    label.Image.Size = iconSize != Vector2.zero ? iconSize : label.Image.NativeSize / 2;
                }
                Style(label, style, color);
                return label;
            }
            
            /// <summary>
            /// Restyles the inner label, then trims the inner label before the outer image label.
            /// </summary>
            public static void Style(UIImageLabel label, LabelStyle style, Color? color=null)
            {
                Style(label.Label, style, color);
                label.Label.TrimSize();
                label.TrimSize();

            }
            
            public static void Style(UILabel label, LabelStyle style, Color? color=null)
            {
                label.Font            = style.Font;
                label.FontSize        = style.FontSize;
                label.FontStyle       = style.FontStyle;
                label.Alignment       = style.Alignment;
                // FontSize is read here, so it must be assigned first. The style's spacing is
                // divided by the font size and multiplied by 100; for example, 32 at size 16 gives
                // 200.
                label.TextComponent.characterSpacing = style.CharacterSpacing / label.FontSize * 100;
                // A null color keeps the label's current color.
                if (color.HasValue)
                {
                    label.Color = color.Value;
                }
            }
        }
    }
}
