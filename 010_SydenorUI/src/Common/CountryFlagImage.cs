using System.Linq;
using MPCommon.Messages;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common
{
    /// <summary>
    /// Image of a country's flag, looked up by the country's ISO 3166 two-letter code.
    /// </summary>
    public class CountryFlagImage : UIImage
    {
        private const string FlagsPath = "Images/Flags/";

        /// <summary>
        /// The two-letter codes of every known country.
        /// </summary>
        public static readonly string[] CountryCodes = CountryIso3166.Countries.Select(c => c.TwoLetterCode).ToArray();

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
        /// The flag sprite of the code, or null for no code.
        /// </summary>
        public static Sprite CreateSprite(string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode))
            {
                return null;
            }

            return Resources.Load<Sprite>(FlagsPath + countryCode.ToLowerInvariant());
        }
    }
}
