/*
 * Defines an immutable text style value and a catalogue of named presets built from it. Each
 * preset is a get-only property that constructs a new LabelStyle on every read, so callers never
 * share or alter a common instance. With derives a variant by copying a style and overriding
 * chosen settings. Presets vary font asset, size, uppercase style, alignment and letter spacing.
 * Any setting a preset leaves out takes the constructor default: Normal style, MiddleLeft
 * alignment and zero spacing.
 */
using Sydenor.UI.Common.Consts;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Styles
{
    /// <summary>
    /// Has no Equals or operator overrides, so two styles with identical settings still compare
    /// unequal unless they are the same object.
    /// </summary>
    public class LabelStyle
    {
        /// <summary>
        /// All five properties are get-only auto-properties assigned only in the constructor, so a
        /// LabelStyle's settings never change once built.
        /// </summary>
        public TMP_FontAsset Font { get; }
        public float FontSize { get; }
        public FontStyles FontStyle { get; }
        public TextAnchor Alignment { get; }
        /// <summary>
        /// Defaults to 0. Among the presets only the Uppercase group sets it: 8 for sizes 28 to 20
        /// and 6 for Uppercase16, while Uppercase16Bold keeps 0.
        /// </summary>
        public float CharacterSpacing { get; }

        /// <summary>
        /// Only font and size are required. For example, new LabelStyle(font, 28) gives Normal
        /// style, MiddleLeft alignment and spacing 0. No argument is validated, so a null font or a
        /// zero size is stored as passed.
        /// </summary>
        public LabelStyle(TMP_FontAsset font, float fontSize, FontStyles fontStyle = FontStyles.Normal, TextAnchor alignment = TextAnchor.MiddleLeft, float characterSpacing = 0)
        {
            Font = font;
            FontSize = fontSize;
            FontStyle = fontStyle;
            Alignment = alignment;
            CharacterSpacing = characterSpacing;
        }
        
        /// <summary>
        /// A null argument means keep the current value, so With can never set Font back to null.
        /// Because FontStyles is a flags enum and ?? replaces rather than combines,
        /// Display96.With(fontStyle: FontStyles.Normal) drops the uppercase style instead of adding
        /// to it.
        /// </summary>
        public LabelStyle With(TMP_FontAsset font = null, float? fontSize = null, FontStyles? fontStyle = null, TextAnchor? alignment = null, float? characterSpacing = null)
        {
            // Example: Text28Bold.With(alignment: TextAnchor.MiddleCenter) yields DoubleBold600,
            // size 28, Normal, MiddleCenter and spacing 0, and Text28Bold itself is unchanged.
            return new LabelStyle(
                font ?? Font,
                fontSize ?? FontSize,
                fontStyle ?? FontStyle,
                alignment ?? Alignment,
                characterSpacing ?? CharacterSpacing);
        }
    }

    /// <summary>
    /// Every Display preset uses ExtraBoldItalic800 in uppercase, and only Display220 is centred.
    /// In the Text group the plain, Bold and Extra Bold names map to DoubleRegular500,
    /// DoubleBold600 and DoubleExtraBold700. Because each read builds a new object, a preset cannot
    /// be changed at run time, only replaced in this source. Two reads of the same preset are
    /// distinct objects.
    /// </summary>
    public static class LabelStyles
    {
        #region Display

        // Display 220px
        public static LabelStyle Display220 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 220,
            fontStyle: FontStyles.UpperCase,
            alignment: TextAnchor.MiddleCenter);
        
        // Display 96px
        public static LabelStyle Display96 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 96,
            fontStyle: FontStyles.UpperCase);

        // Display 84px
        public static LabelStyle Display84 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 84,
            fontStyle: FontStyles.UpperCase);

        // Display 72px
        public static LabelStyle Display72 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 72,
            fontStyle: FontStyles.UpperCase);

        // Display 60px
        public static LabelStyle Display60 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 60,
            fontStyle: FontStyles.UpperCase);

        // Display 48px
        public static LabelStyle Display48 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 48,
            fontStyle: FontStyles.UpperCase);

        // Display 40px
        public static LabelStyle Display40 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 40,
            fontStyle: FontStyles.UpperCase);

        // Display 32px
        public static LabelStyle Display32 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 32,
            fontStyle: FontStyles.UpperCase);

        // Display 28px
        public static LabelStyle Display28 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.ExtraBoldItalic800 ,
            fontSize: 28,
            fontStyle: FontStyles.UpperCase);

        #endregion // Display

        #region Text

        // Title 40px
        public static LabelStyle Title40 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 40);

        // Title 40px Bold
        public static LabelStyle Title40Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 40);

        // Text 32px Extra Bold
        public static LabelStyle Text32ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 32);

        // Text 40px Extra Bold
        public static LabelStyle Text40ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 40);

        // Text 64px Extra Bold
        public static LabelStyle Text64ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 64);

        // Title 32px Extra Bold
        public static LabelStyle Title32ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 32);

        // Text 32px Bold
        public static LabelStyle Text32Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 32);

        // Text 28px
        public static LabelStyle Text28 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 28);

        // Text 28px Bold
        public static LabelStyle Text28Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 28);

        // Text 28px Extra Bold
        public static LabelStyle Text28ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 28);

        // Text 24px Bold
        public static LabelStyle Text24Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 24);

        // Text 24px Extra Bold
        public static LabelStyle Text24ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 24);

        // Text 22px Bold
        public static LabelStyle Text22Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 22);

        // Text 22px Extra Bold
        public static LabelStyle Text22ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 22);

        // Text 18px Extra Bold
        public static LabelStyle Text18ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 18);

        // Text 56px Extra Bold Uppercase
        public static LabelStyle Text56ExtraBoldUppercase => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 56,
            fontStyle: FontStyles.UpperCase);

        // Text 24px
        public static LabelStyle Text24 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 24);

        // Text 14px
        public static LabelStyle Text14 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 14);

        // Text 14px Bold
        public static LabelStyle Text14Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 14);

        // Text 12px Bold
        public static LabelStyle Text12Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 12);

        // Text 12px
        public static LabelStyle Text12 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 12);

        // Text 20px
        public static LabelStyle Text20 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 20);

        // Text 20px Bold
        public static LabelStyle Text20Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 20);

        // Text 20px Bold Uppercase
        public static LabelStyle Text20BoldUpper => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 20,
            fontStyle: FontStyles.UpperCase);

        // Text 20px Extra Bold
        public static LabelStyle Text20ExtraBold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 20);

        // Text 20px Extra Bold Uppercase
        public static LabelStyle Text20ExtraBoldUpper => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 20,
            fontStyle: FontStyles.UpperCase);

        // Text 18px Bold
        public static LabelStyle Text18Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 18);

        // Text 16px
        public static LabelStyle Text16 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleRegular500,
            fontSize: 16);

        // Text 16px Bold
        public static LabelStyle Text16Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 16);

        /// <summary>
        /// Same font and size as Uppercase16, but with spacing 0 instead of 6, so the two render
        /// with different letter spacing.
        /// </summary>
        public static LabelStyle Text16ExtraBoldUpper => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 16,
            fontStyle: FontStyles.UpperCase);

        #endregion // Text

        #region Uppercase

        // Uppercase 28px
        public static LabelStyle Uppercase28 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 28,
            fontStyle: FontStyles.UpperCase,
            characterSpacing: 8);

        // Uppercase 24px
        public static LabelStyle Uppercase24 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 24,
            fontStyle: FontStyles.UpperCase,
            characterSpacing: 8);

        // Uppercase 22px
        public static LabelStyle Uppercase22 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 22,
            fontStyle: FontStyles.UpperCase,
            characterSpacing: 8);

        // Uppercase 20px
        public static LabelStyle Uppercase20 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 20,
            fontStyle: FontStyles.UpperCase,
            characterSpacing: 8);

        // Uppercase 16px
        public static LabelStyle Uppercase16 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 16,
            fontStyle: FontStyles.UpperCase,
            characterSpacing: 6);

        // Uppercase 16px
        public static LabelStyle Uppercase16Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 16,
            fontStyle: FontStyles.UpperCase);

        #endregion // Uppercase

        #region Other

        // Text 120px Extra Bold
        public static LabelStyle Text120 => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
            fontSize: 120,
            alignment: TextAnchor.MiddleCenter);

        // Text 36px Bold
        public static LabelStyle Text36Bold => new LabelStyle(
            font: Fonts.Design3.HeadingPro.DoubleBold600,
            fontSize: 36);

        #endregion // Other

        #region Buttons

        /// <summary>
        /// Reached as LabelStyles.Buttons. Small, Medium, Large, XLarge, XxLarge and Jumbo are
        /// centred uppercase DoubleExtraBold700 at sizes 20, 24, 24, 24, 28 and 28; the other
        /// presets here fall back to MiddleLeft. Medium, Large and XLarge have equal values, as do
        /// XxLarge and Jumbo, but each is its own property, so editing one leaves the others as
        /// they are. Text passes FontStyles.Normal explicitly, which equals the default, so Filter
        /// and Text hold the same settings.
        /// </summary>
        public static class Buttons
        {
            // Small
            public static LabelStyle Small => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 20,
                fontStyle: FontStyles.UpperCase,
                alignment: TextAnchor.MiddleCenter);

            // Medium
            public static LabelStyle Medium => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 24,
                fontStyle: FontStyles.UpperCase,
                alignment: TextAnchor.MiddleCenter);

            // Large
            public static LabelStyle Large => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 24,
                fontStyle: FontStyles.UpperCase,
                alignment: TextAnchor.MiddleCenter);
            
            // XLarge
            public static LabelStyle XLarge => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 24,
                fontStyle: FontStyles.UpperCase,
                alignment: TextAnchor.MiddleCenter);
            
            // XxLarge
            public static LabelStyle XxLarge => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 28,
                fontStyle: FontStyles.UpperCase,
                alignment: TextAnchor.MiddleCenter);

            // Jumbo
            public static LabelStyle Jumbo => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 28,
                fontStyle: FontStyles.UpperCase,
                alignment: TextAnchor.MiddleCenter);

            // Filter
            public static LabelStyle Filter => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleBold600,
                fontSize: 24);

            // Text
            public static LabelStyle Text => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleBold600,
                fontSize: 24,
                fontStyle: FontStyles.Normal);

            // Text link
            public static LabelStyle TextLink => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleRegular500,
                fontSize: 24,
                fontStyle: FontStyles.Normal);

            // Text link bold
            public static LabelStyle TextLinkBold => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 20,
                fontStyle: FontStyles.Normal);

            // News
            public static LabelStyle News => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 16,
                fontStyle: FontStyles.UpperCase);

            /// <summary>
            /// Matches Medium in font, size and uppercase style but takes the default MiddleLeft
            /// alignment; it differs from News only in size, 24 against 16.
            /// </summary>
            public static LabelStyle TeaserAction => new LabelStyle(
                font: Fonts.Design3.HeadingPro.DoubleExtraBold700,
                fontSize: 24,
                fontStyle: FontStyles.UpperCase);
        }

        #endregion // Buttons
    }
}
