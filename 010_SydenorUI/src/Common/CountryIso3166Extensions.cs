/*
 * Gives a country a display name, taken from the translation table and falling back to its stored
 * name, and a flag sprite. Countries builds a lookup from display name to country once and caches
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using MPCommon.Messages;
using Sydenor.Backend.Translation;
using UnityEngine;

namespace Sydenor.UI.Common
{
    public static class CountryIso3166Extensions
    {
        private static Dictionary<string, CountryIso3166> countries;

        public static string Translate(this CountryIso3166 country)
        {
            var name = I18n.Get($"Country{country.TwoLetterCode}", false);
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }

            return country.Name;
        }

        public static Sprite CreateSprite(this CountryIso3166 country)
        {
            return CountryFlagImage.CreateSprite(country.TwoLetterCode);
        }

        /// <summary>
        /// Built on first access with the translations current at that moment. If two countries
        /// shared a translated name, ToDictionary would throw.
        /// </summary>
        public static Dictionary<string, CountryIso3166> Countries => countries ??=
            CountryIso3166.Countries.ToDictionary(Translate, c => c);
    }
}
