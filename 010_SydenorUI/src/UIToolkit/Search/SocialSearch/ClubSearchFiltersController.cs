/*
 * Holds the club search filter and answers country searches typed on the screen. A query is
 * trimmed and lowercased, then matched against the country list by name or exact ISO code, and the
 * matches go to the screen component on the same object. Awake must run before SearchCountries,
 * because that is where the screen is fetched.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Social.Search.Model;
using MPCommon.Messages;

namespace Sydenor.UI.UIToolkit.Search.SocialSearch
{
    public class ClubSearchFiltersController : UitkScreenController
    {
        public SocialSearchFilter Filter { get; set; } = SocialSearchFilter.DefaultState;

        private ClubSearchFiltersScreen screen;
        /// <summary>
        /// One empty list is reused for every query too short to search.
        /// </summary>
        private readonly IReadOnlyList<CountryIso3166> emptyCountriesList = new List<CountryIso3166>();
        
        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<ClubSearchFiltersScreen>();
        }

        public void ResetFilter()
        {
            Filter = SocialSearchFilter.DefaultState;
        }
        
        public void SearchCountries(string searchString)
        {
            // Trimming comes before the length checks, so " d " becomes "d" (length 1) and yields
            // no results.
            searchString = searchString.Trim().ToLowerInvariant();
            if (searchString.Length < 1)
            {
                screen.CountrySearchResults(emptyCountriesList);
                return;
            }
            if (searchString.Length < 2)
            {
                screen.CountrySearchResults(emptyCountriesList);
                return;
            }
            
            // For "de", a country matches if its name contains "de" or its two-letter code is
            // "de". Three-letter codes are checked only for three-character queries.
            var results = CountryIso3166.Countries
                .Where(country => 
                    country.Name.ToLowerInvariant().Contains(searchString) ||
                    (searchString.Length == 2 && country.TwoLetterCode.ToLowerInvariant() == searchString) ||
                    (searchString.Length == 3 && country.ThreeLetterCode.ToLowerInvariant() == searchString))
                .ToList();
            
            screen.CountrySearchResults(results);
        }
    }
}
