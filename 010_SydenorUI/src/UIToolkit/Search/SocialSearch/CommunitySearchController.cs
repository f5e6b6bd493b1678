/*
 * Runs a paged community search for a search screen component on the same game object. Setting the
 * search text restarts the search, and TryLoadMore asks for further pages. Each request runs on a
 * background thread, then returns to the main thread before it reports loading, too-short text,
 * errors or result tiles back to the screen. One CancellationTokenSource tracks the request in
 * flight: Reload cancels the previous one, and the field is set to null once a request ends
 * uncancelled, which is what lets TryLoadMore proceed. Loaded items build up in one list whose
 * size is the offset of the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Search;
using PeldaRia.Utils.Threading;
using UnityEngine;
using System.Threading.Tasks;

namespace Sydenor.UI.UIToolkit.Search.SocialSearch
{
    using SearchQuery = Sydenor.Backend.Social.Search.Model.SearchQuery;
    public class CommunitySearchController: UitkScreenController
    {
        /// <summary>
        /// A page that comes back with at least this many tiles is taken to mean more may follow.
        /// </summary>
        private const int LoadLimit = 20;
        
        /// <summary>
        /// Texts of 1 or 2 characters show a hint instead of searching; an empty text still
        /// searches.
        /// </summary>
        private const int MinSearchLength = 3;
        
        private string currentSearchText = string.Empty;
        public string CurrentSearchText
        {
            get => currentSearchText;
            set
            {
                // Setting an unchanged value does not restart the search.
                if (value == currentSearchText)
                    return;
                
                currentSearchText = value;
                Reload();
            }
        }
        
        private CommunitySearchScreen screen;
        private List<BaseTileViewModel> loadedCommunities;
        /// <summary>
        /// True only when the last page was full; it gates both TryLoadMore and LoadMoreAsync.
        /// </summary>
        private bool canLoadMore;
        
        // search requests that can be canceled
        private CancellationTokenSource cts = new();
        private SocialManager socialManager;

        /// <summary>
        /// Cancels and disposes the previous request's source before making a new one, so a late
        /// result for an older text is dropped by its token check. For example, "ab" (length 2)
        /// shows the more-characters hint, while "" and "abc" start a load.
        /// </summary>
        public void Reload()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new();
            
            var currentTextLength = CurrentSearchText.Length;
            if (currentTextLength > 0 && currentTextLength < MinSearchLength)
            {
                screen.OnMoreCharacters();
            }
            else
            {
                screen.OnLoadingStart();
                LoadAsync(cts.Token).AsyncCall();
            }
        }
        
        public void TryLoadMore()
        {
            // A non-null source means a first load or another page is still running, so paging
            // waits until that request's finally block clears it.
            if (cts != null || !canLoadMore)
            {
                return;
            }
            
            cts?.Cancel();
            cts?.Dispose();
            cts = new();
            LoadMoreAsync(cts.Token).AsyncCall();
        }

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<CommunitySearchScreen>();
            socialManager = IoC.Get<SocialManager>();
        }
        
        /// <summary>
        /// Cancelling here makes a pending request stop or find its token cancelled, so it does not
        /// report to a destroyed screen.
        /// </summary>
        private void OnDestroy()
        {
            cts?.Cancel();
            cts?.Dispose();
        }
        
        private async Task LoadAsync(CancellationToken ct)
        {
            try
            {
                // The request runs off the main thread, and the code switches back before touching
                // the screen, because UI must be updated on the main thread.
                await Awaitable.BackgroundThreadAsync();  
                var result = await socialManager.SearchCommunitiesAsync(
                    new SearchQuery
                    {
                        SearchText = CurrentSearchText,
                        Limit = LoadLimit 
                    }, ct);
                await Awaitable.MainThreadAsync();
                
                // screen == null uses Unity's destroyed-object check, so it also catches a screen
                // destroyed during the wait.
                if (ct.IsCancellationRequested || screen == null)
                {
                    return;
                }
            
                if (result == null)
                {
                    // backend error
                    screen.OnLoadError();
                    return;
                }
                
                // Items that are not tile view models are dropped. A page of 20 tiles sets
                // canLoadMore, while 13 clears it.
                loadedCommunities = result.Items.OfType<BaseTileViewModel>().ToList();
                canLoadMore = loadedCommunities.Count >= LoadLimit;
                
                screen.CommunitiesLoaded(loadedCommunities, false);
            }
            catch (OperationCanceledException)
            {
                // the current search operation was just aborted because of the new input change
            }
            catch (Exception exc)
            {
                // The exception may be raised on the background thread, so the handler returns to
                // the main thread before logging and touching the screen.
                await Awaitable.MainThreadAsync();
                Log.Error("Error during community search load: " + exc.Message);
                if (screen != null)
                {
                    screen.OnLoadError();
                }
            }
            finally
            {
                // A cancelled call must leave cts alone, because Reload has already replaced it
                // with the source for the newer request.
                if (!ct.IsCancellationRequested)
                {
                    cts = null;
                }
            }
        }

        private async Task LoadMoreAsync(CancellationToken ct)
        {
            if (!canLoadMore)
            {
                return;
            }
            
            try
            {
                await Awaitable.BackgroundThreadAsync();
                // The offset is the number of items already loaded: with 20 loaded, the request
                // asks for items 20 to 39.
                var result = await socialManager.SearchCommunitiesAsync(
                    new SearchQuery
                    {
                        SearchText = CurrentSearchText,
                        Offset = loadedCommunities.Count,
                        Limit = LoadLimit
                    }, ct);
                await Awaitable.MainThreadAsync();
                
                // A null result here ends quietly without switching to the error panel.
                if (ct.IsCancellationRequested || screen == null || result == null)
                {
                    return;
                }
                
                var loaded = result.Items.OfType<BaseTileViewModel>().ToList();
                loadedCommunities.AddRange(loaded);
                canLoadMore = loaded.Count >= LoadLimit;
                
                // The whole accumulated list is passed with incremental set, not just the new
                // page.
                screen.CommunitiesLoaded(loadedCommunities, incremental: true);
            }
            catch (OperationCanceledException)
            {
                // the current search operation was just aborted because of the new input change
            }
            catch (Exception exc)
            {
                await Awaitable.MainThreadAsync();
                Log.Error("Error during community search load more: " + exc.Message);
                if (screen != null)
                {
                    screen.OnLoadError();
                }
            }
            finally
            {
                if (!ct.IsCancellationRequested)
                {
                    cts = null;
                }
            }
        }
    }
}
