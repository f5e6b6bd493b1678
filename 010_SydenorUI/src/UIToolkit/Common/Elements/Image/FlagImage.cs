/*
 * A UI Toolkit element whose only state is a country code; the flag is drawn as the element's
 * background image.
 */
using Sydenor.UI.Common;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Image
{
    /// <summary>
    /// Shows the flag of a country, by its two-letter code.
    /// </summary>
    [UxmlElement("FlagImage")]
    public partial class FlagImage : VisualElement
    {
        private string countryCode;

        [UxmlAttribute("country-code")]
        public string CountryCode
        {
            get => countryCode;
            set
            {
                countryCode = value;
                var sprite = CountryFlagImage.CreateSprite(value);
                // When CreateSprite gives null, the background is cleared, so the previous flag is
                // not kept.
                style.backgroundImage = sprite != null ? new StyleBackground(sprite) : new StyleBackground(StyleKeyword.None);
            }
        }
    }
}
