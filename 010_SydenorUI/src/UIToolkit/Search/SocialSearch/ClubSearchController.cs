/*
 * Runs a club search for the screen on this component. Setting the search text cancels any pending
 * request and loads a fresh first page. TryLoadMore appends further pages of LoadLimit items,
 * starting at an offset equal to the count already loaded. Each request runs SearchClubsAsync on a
 * background thread and switches back to the main thread before touching the screen. The cts field
 * doubles as a busy flag: a finished, uncancelled load sets it to null, and TryLoadMore only
 * starts while it is null and the last page was full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using UnityEngine;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Search;
using Sydenor.Backend.Social.Search.Model;
using Sydenor.Backend.ContentProvider.Model;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.UIToolkit.Search.SocialSearch
{
    using SearchQuery = Sydenor.Backend.Social.Search.Model.SearchQuery;
    public class ClubSearchController : UitkScreenController
    {
        private ClubSearchScreen screen;
        private List<BaseTileViewModel> loadedClubs;
        private string currentSearchText = string.Empty;
        /// <summary>
        /// Starts non-null, so TryLoadMore does nothing until the first load has finished.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// True when the last page came back full; with a limit of 20, a page of 20 allows another
        /// request, while 19 means the end was reached.
        /// </summary>
        private bool canLoadMore;
        private SocialManager socialManager;

        private const int LoadLimit = 20;
        private const int MinSearchLength = 3;

        public string CurrentSearchText
        {
            get => currentSearchText;
            set
            {
                // Assigning the same text does not restart the search.
                if (value == currentSearchText) return;
                currentSearchText = value;
                Reload();
            }
        }

        public void Reload()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var len = CurrentSearchText.Length;

            // An empty text still runs a search, while 1 or 2 characters only show the prompt,
            // e.g. "ab" stops here and "abc" loads. The new cts stays set on this path, so
            // TryLoadMore remains blocked until a full search runs.
            if (len > 0 && len < MinSearchLength)
            {
                screen.OnMoreCharacters();
                return;
            }
            
            screen.OnLoadingStart();
            LoadAsync(cts.Token).AsyncCall();
        }

        public void TryLoadMore()
        {
            // Proceeds only when no request is pending and the previous page was full.
            if (cts != null || !canLoadMore) return;

            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            
            LoadMoreAsync(cts.Token).AsyncCall();
        }

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<ClubSearchScreen>();
            socialManager = IoC.Get<SocialManager>();
        }

        private void OnDestroy()
        {
            cts?.Cancel();
            cts?.Dispose();
        }

        private async Task LoadAsync(CancellationToken ct)
        {
            try
            {
                await Awaitable.BackgroundThreadAsync();
                var searchResult = await socialManager.SearchClubsAsync(new SearchQuery
                {
                    SearchText = CurrentSearchText,
                    Limit = LoadLimit
                }, ct);
                await Awaitable.MainThreadAsync();

                // A newer Reload cancels this token, so stale results are dropped; the screen
                // check covers the component having been destroyed while the request ran.
                if (ct.IsCancellationRequested || screen == null) return;
                if (searchResult == null)
                {
                    screen.OnLoadError();
                    return;
                }

                // Replaces rather than appends, since this is the first page of a new search;
                // items that are not BaseTileViewModel are dropped.
                loadedClubs = searchResult.Items.OfType<BaseTileViewModel>().ToList();
                canLoadMore = loadedClubs.Count >= LoadLimit;
                screen.ClubsLoaded(loadedClubs, false);
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
            catch (Exception e)
            {
                Log.Error("Error during club search load: " + e.Message);
                await Awaitable.MainThreadAsync();
                
                if(screen != null)
                {
                    screen.OnLoadError();
                }
            }
            finally
            {
                // Clearing cts marks the controller idle so TryLoadMore can run; a cancelled load
                // leaves the newer source in place.
                if (!ct.IsCancellationRequested) cts = null;
            }
        }

        private async Task LoadMoreAsync(CancellationToken ct)
        {
            if (!canLoadMore)
                return;

            try
            {
                await Awaitable.BackgroundThreadAsync();
                // The offset is the number of clubs already loaded, so after two full pages of 20
                // the next request starts at 40.
                var searchResult = await socialManager.SearchClubsAsync(new SearchQuery
                {
                    SearchText = CurrentSearchText,
                    Offset = loadedClubs.Count,
                    Limit = LoadLimit
                }, ct);
                await Awaitable.MainThreadAsync();

                // Unlike the first load, a null result is ignored here without reporting an error.
                if (ct.IsCancellationRequested || screen == null || searchResult == null)
                    return;

                var newItems = searchResult.Items.OfType<BaseTileViewModel>().ToList();
                loadedClubs.AddRange(newItems);
                
                // Checks only the size of the new page, not the running total.
                canLoadMore = newItems.Count >= LoadLimit;
                screen.ClubsLoaded(loadedClubs, true);
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
            catch (Exception e)
            {
                Log.Error("Error during club search load: " + e.Message);
                await Awaitable.MainThreadAsync();
                
                if(screen != null)
                {
                    screen.OnLoadError();
                }
            }
            finally
            {
                if (!ct.IsCancellationRequested) cts = null;
            }
        }
    }
}
