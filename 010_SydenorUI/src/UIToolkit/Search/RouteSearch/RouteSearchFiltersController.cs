/*
 * Backs a route search filter screen by holding the current filter and answering country and
 * author queries, sending the results to the screen component on the same object. Country search
 * runs at once over the static country list. Author search is debounced: each call cancels the
 * previous token, shows an in-progress state, waits one second on a background thread, then asks
 * the user profile manager and returns to the main thread before publishing. Awake must run before
 * any search, because it resolves the screen and the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    public class RouteSearchFiltersController : UitkScreenController
    {
        /// <summary>
        /// One shared empty list, reused whenever a country query is too short.
        /// </summary>
        private readonly IReadOnlyList<CountryIso3166> emptyCountriesList = new List<CountryIso3166>();
        private RouteSearchFiltersScreen               screen;
        private IUserProfileManager                    userProfileManager;
        /// <summary>
        /// Belongs to the latest author search; each new call cancels it and replaces it.
        /// </summary>
        private CancellationTokenSource                authorSearchCts;
        
        public RouteFilterData Filter { get; set; } = RouteFilterData.DefaultState;
        
        protected override void Awake()
        {
            base.Awake();
            
            screen             = this.GetComponent<RouteSearchFiltersScreen>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }

        public void ResetFilter()
        {
            Filter      = RouteFilterData.DefaultState;
        }

        public void SearchCountries(string searchString)
        {
            searchString = searchString.Trim().ToLowerInvariant();
            
            if (searchString.Length < 1)
            {
                screen.CountrySearchResults(emptyCountriesList);
                return;
            }

            // Trimmed queries of fewer than two characters show no countries.
            if (searchString.Length < 2)
            {
                screen.CountrySearchResults(emptyCountriesList);
                return;
            }
            
            
            // A country matches by a name substring, or by exact code when the query length equals
            // that code's length; for example "de" checks names and two-letter codes, while "deu"
            // checks names and three-letter codes.
            List<CountryIso3166> countries = CountryIso3166.Countries
                .Where(country => country.Name.ToLowerInvariant().Contains(searchString) ||
                                  (searchString.Length == 2 && country.TwoLetterCode.ToLowerInvariant()   == searchString) ||
                                  (searchString.Length == 3 && country.ThreeLetterCode.ToLowerInvariant() == searchString))
                .ToList();
            
            screen.CountrySearchResults(countries);
        }

        public void SearchAuthors(string searchString)
        {
            // Cancels first, so a pending search from an earlier keystroke also stops when the new
            // query is too short.
            authorSearchCts?.Cancel();
            
            searchString = searchString.Trim().ToLowerInvariant();

            if (searchString.Length < 1)
            {
                screen.AuthorSearchResults(new AuthorSearchResults(AuthorSearchResults.State.None));
                return;
            }

            // Fewer than three characters resets the screen to None and sends no query.
            if (searchString.Length < 3)
            {
                screen.AuthorSearchResults(new AuthorSearchResults(AuthorSearchResults.State.None));
                return;
            }
            
            screen.AuthorSearchResults(new AuthorSearchResults(AuthorSearchResults.State.SearchInProgress));
            
            authorSearchCts = new CancellationTokenSource();
            // Not awaited, so this method returns while the delay runs.
            DebounceAuthorSearch(searchString, authorSearchCts.Token).AsyncCall();
        }

        private async Task DebounceAuthorSearch(string         searchString,
                                                CancellationToken ct)
        {
            await Awaitable.BackgroundThreadAsync();
            // A cancel during the delay ends the task here with an exception; the check below
            // catches a cancel that comes just after the delay ends.
            await Task.Delay(1000, ct);
            
            if (ct.IsCancellationRequested)
                return;
            
            ProcessAuthorSearch(searchString, ct).AsyncCall();
        }
        
        private async Task ProcessAuthorSearch(string searchStr, CancellationToken ct)
        {
            List<IPublicUserProfile> results = await userProfileManager.SearchUser(searchStr, 20, 0, ct);
            
            // The screen is updated on the main thread, so results hop back here first.
            await Awaitable.MainThreadAsync();
            
            // Drops results whose query was replaced while the request was running.
            if (ct.IsCancellationRequested)
                return;
            
            screen.AuthorSearchResults(new AuthorSearchResults(results));
        }

        /// <summary>
        /// Pairs the found profiles with a state; the state-only constructor leaves the list empty.
        /// </summary>
        public class AuthorSearchResults : List<IPublicUserProfile>
        {
            public enum State
            {
                None,
                SearchInProgress,
                ResultsReady
            }
            
            public State ResultState { get; }

            public AuthorSearchResults(IEnumerable<IPublicUserProfile> profiles) 
                : base(profiles)
            {
                ResultState = State.ResultsReady;
            }
            
            public AuthorSearchResults(State state)
            {
                ResultState = state;
            }
        }
    }
}
