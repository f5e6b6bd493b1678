/*
 * Holds the event filter the search screen edits and runs a debounced author lookup for it. Each
 * call to SearchAuthors cancels the previous lookup, then either clears the results or shows a
 * busy state and starts a one-second wait on a background thread. When the wait ends without
 * cancellation, the user profile manager is queried. The results are handed to the screen on
 * Unity's main thread, unless a newer search has cancelled the token in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Search.EventSearch
{
    public class EventSearchFiltersController : UitkScreenController
    {
        public EventFilterData Filter { get; set; } = EventFilterData.DefaultState;
        
        private EventSearchFiltersScreen screen;
        private IUserProfileManager userProfileManager;
        private CancellationTokenSource authorSearchCts;

        protected override void Awake()
        {
            base.Awake();
            
            screen = GetComponent<EventSearchFiltersScreen>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }
    
        public void ResetFilter()
        {
            Filter = EventFilterData.DefaultState;
        }

        public void SearchAuthors(string searchString)
        {
            // Cancelling first means every call supersedes the previous one, including calls that
            // stop at the length check below.
            authorSearchCts?.Cancel();

            searchString = searchString.Trim().ToLowerInvariant();
            
            // For example, " Ab " becomes "ab" with length 2, so the list is cleared instead of
            // queried.
            if (searchString.Length < 3)
            {
                screen.AuthorSearchResults(new AuthorSearchResults(AuthorSearchResults.State.None));
                return;
            }
            
            screen.AuthorSearchResults(new AuthorSearchResults(AuthorSearchResults.State.SearchInProgress));
            
            authorSearchCts = new CancellationTokenSource();
            DebounceAuthorSearch(searchString, authorSearchCts.Token).AsyncCall();
        }

        private async Task DebounceAuthorSearch(string searchString, CancellationToken ct)
        {
            await Awaitable.BackgroundThreadAsync();
            await Task.Delay(1000, ct);
            
            // A cancel that lands after the delay has finished still stops the query here.
            if (ct.IsCancellationRequested) return;
            
            ProcessAuthorSearch(searchString, ct).AsyncCall();
        }

        private async Task ProcessAuthorSearch(string searchStr, CancellationToken ct)
        {
            var results = await userProfileManager.SearchUser(searchStr, 20, 0, ct);
            
            await Awaitable.MainThreadAsync();
            // The check comes after the switch to the main thread, so results from a superseded
            // search never overwrite newer ones.
            if (ct.IsCancellationRequested) return;
            
            screen.AuthorSearchResults(new AuthorSearchResults(results));
        }

        public class AuthorSearchResults : List<IPublicUserProfile>
        {
            public enum State
            {
                None,
                SearchInProgress,
                ResultsReady
            }

            public State ResultState { get; }
            
            public AuthorSearchResults(IEnumerable<IPublicUserProfile> profiles) : base(profiles)
            {
                ResultState = State.ResultsReady;
            }
            
            /// <summary>
            /// Leaves the list empty; only the profiles constructor marks the results as ready.
            /// </summary>
            public AuthorSearchResults(State state)
            {
                ResultState = state;
            }
        }
    }
}
