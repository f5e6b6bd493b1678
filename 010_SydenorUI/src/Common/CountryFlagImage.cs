using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common
{
    /// <summary>
    /// The flag of a country, by its two-letter code; the flag sprites sit in Resources under FlagsPath.
    /// </summary>
    public class CountryFlagImage : UIImage
    {
        private const string FlagsPath = "Images/Flags/";

        private string countryCode;

        public string CountryCode
        {
            get => countryCode;
            set
            {
                countryCode = value;
                Sprite = CreateSprite(value);
            }
        }

        /// <summary>
        /// The flag sprite of a two-letter country code; null for an empty code.
        /// </summary>
        public static Sprite CreateSprite(string countryCode)
        {
            return string.IsNullOrEmpty(countryCode) ? null : Resources.Load<Sprite>(FlagsPath + countryCode.ToLowerInvariant());
        }
    }
}
