/*
 * Controller behind the virtual partner selection screen for one route. Init loads the route's
 * chosen partners, fills the personal record and friends sections, and starts fetching recommended
 * passes. Name, W/kg and time searches share one cancellation source, so each new search cancels
 * the one before it, and results appear after a one-second wait. Adding or removing a partner
 * either toggles the personal-best local setting or edits the chosen list, saves it for the route
 * and redraws the friends section. The search, add and remove methods use the routeId and chosen
 * list that Init sets.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.RideSettings.VirtualPartners
{
    public class VirtualPartnerSelectionScreenController : UitkScreenController
    {
        /// <summary>
        /// Count limits passed to GetVirtualPartners for the recommended list and for search
        /// results.
        /// </summary>
        private const int RecommendedPassesLimit = 6;
        private const int SearchResultsLimit = 20;
        
        /// <summary>
        /// Null when baseScreen is not a VirtualPartnerSelectionScreen.
        /// </summary>
        [CanBeNull] private VirtualPartnerSelectionScreen screen;
        
        /// <summary>
        /// Replaced in Init by the saved list for the route. Add and Remove change it in place and
        /// save it back whole.
        /// </summary>
        private List<VirtualPartnerData> alreadySelectedVirtualPartners = new();
        private List<VirtualPartnerData> friendVirtualPartners = new();
        private int routeId = -1;
        
        /// <summary>
        /// Shared by all three SearchUsers overloads, and null while no search is pending.
        /// </summary>
        private CancellationTokenSource userSearchCts;
        
        private IUserSettingsManager userSettingsManager;
        private IVirtualPartnerManager virtualPartnerManager;
        private IUserProfileManager userProfileManager;

        protected override void Awake()
        {
            base.Awake();
            
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            virtualPartnerManager = IoC.Get<IVirtualPartnerManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            
            screen = baseScreen as VirtualPartnerSelectionScreen;
        }

        public void Init(int routeIdToSet,
            VirtualPartnerData personalRecord,
            List<VirtualPartnerData> friendVirtualPartnersToSet)
        {
            routeId = routeIdToSet;
            friendVirtualPartners = friendVirtualPartnersToSet;
            
            // Loaded before the screen sections are filled, because both the friends section and
            // the recommended filter mark or exclude these partners.
            alreadySelectedVirtualPartners = virtualPartnerManager.LoadChosenVirtualPartners(routeId);

            screen.SetPersonalRecord(personalRecord, userSettingsManager.GetLocalSettings().PersonalBestVirtualRider);
            screen.SetFriendsSection(friendVirtualPartners, alreadySelectedVirtualPartners);
            screen.SetLoading(false);
            
            // No token is passed, so a later search does not cancel this fetch.
            FetchRecommendedPassesAsync().AsyncCall();
        }
        
        public void SearchUsers(string searchString)
        {
            // Cancel previous search
            userSearchCts?.Cancel();
            // Disposed and cleared after cancelling, so a result from the previous search can no
            // longer reach the screen and the next search starts with a fresh source.
            userSearchCts?.Dispose();
            userSearchCts = null;
            
            // For example, "  Ann " becomes "ann", whose length of 3 is enough to start a search.
            searchString = searchString.Trim().ToLowerInvariant();
            
            if (searchString.Length == 0)
            {
                // Show recommended passes
                FetchRecommendedPassesAsync().AsyncCall();
                return;
            }
            
            // With one or two characters no request is sent, but the previous search has already
            // been cancelled, so nothing pending replaces the current list.
            if (searchString.Length < 3)
            {
                return;
            }
            
            // Start new search
            userSearchCts = new CancellationTokenSource();
            SearchUsersAsync(searchString, null, null, userSearchCts.Token).AsyncCall();
        }
        
        public void SearchUsers(float weightedPower)
        {
            userSearchCts?.Cancel();
            userSearchCts?.Dispose();
            userSearchCts = null;
            
            // Negative values are rejected, while zero still starts a search.
            if (weightedPower < 0f)
            {
                return;
            }
            
            userSearchCts = new CancellationTokenSource();
            SearchUsersAsync(null, weightedPower, null, userSearchCts.Token).AsyncCall();
        }
        
        public void SearchUsers(TimeSpan time)
        {
            userSearchCts?.Cancel();
            userSearchCts?.Dispose();
            userSearchCts = null;
            
            // A zero or negative duration starts no search.
            if (time.TotalSeconds <= 0)
            {
                return;
            }
            
            userSearchCts = new CancellationTokenSource();
            SearchUsersAsync(null, null, time, userSearchCts.Token).AsyncCall();
        }
        
        private async Task SearchUsersAsync(string searchUserName, float? searchWkg, TimeSpan? searchTime,
            CancellationToken ct = default)
        {
            try
            {
                // One-second wait. A newer search cancels the token here, which throws
                // OperationCanceledException and ends this call silently.
                await Task.Delay(1000, ct);
                // The time is sent in seconds with offset 0, and Item2 of the result holds the
                // partner list shown to the user.
                var result = await virtualPartnerManager.GetVirtualPartners(routeId, 
                    searchUserName, 
                    searchWkg, 
                    searchTime?.TotalSeconds,
                    false, 
                    SearchResultsLimit, 
                    0, 
                    ct);
                
                // Switches to the main thread before touching the screen. The cancellation check
                // then drops results of a search that was superseded while its request was in
                // flight.
                await Awaitable.MainThreadAsync();
                ct.ThrowIfCancellationRequested();
                
                screen.ShowSearchResults(result.Item2, alreadySelectedVirtualPartners);
            }
            catch (Exception ex)
            {
                // Cancellation from the delay, the manager call or the explicit check all end here
                // without logging.
                if (ex is OperationCanceledException)
                {
                    return;
                }
                
                Log.Error($"Error searching virtual partners: {ex}");

                await Awaitable.MainThreadAsync();
                
                // On error an empty result list is shown, unless a newer search has already taken
                // over.
                if (!ct.IsCancellationRequested)
                {
                    screen.ShowSearchResults(new List<VirtualPartnerData>(), null);
                }
            }
        }
        
        private async Task FetchRecommendedPassesAsync(CancellationToken ct = default)
        {
            try
            {
                var user = await userProfileManager.GetUserAsync(false, ct);

                if (user is null)
                {
                    await Awaitable.MainThreadAsync();
                    screen.ShowRecommendedPasses(new List<VirtualPartnerData>());
                    return;
                }
                
                // For example, an FTP of 250 with a weight of 80 gives 3.125 W/kg, which is used
                // as the search value for recommendations.
                var wkg = user.Ftp / user.Weight;
                
                var result = await virtualPartnerManager.GetVirtualPartners(routeId, 
                    null, 
                    wkg, 
                    null,
                    false,
                    RecommendedPassesLimit, 
                    0, 
                    ct);

                var partners = result.Item2 ?? new List<VirtualPartnerData>();
                // Partners chosen at fetch time are left out, which relies on the equality used by
                // List.Contains.
                partners.RemoveAll(vp => alreadySelectedVirtualPartners.Contains(vp));
                
                await Awaitable.MainThreadAsync();
                ct.ThrowIfCancellationRequested();
                
                screen.ShowRecommendedPasses(partners);
            }
            catch (Exception ex)
            {
                if (ex is OperationCanceledException)
                {
                    return;
                }
                
                Log.Error($"Error searching recommended virtual partners: {ex}");

                await Awaitable.MainThreadAsync();
                screen.ShowRecommendedPasses(new List<VirtualPartnerData>());
            }
        }

        public bool IsVirtualPartnerAdded(VirtualPartnerData vp)
        {
            // The personal best is tracked by a local setting rather than by the chosen list.
            if (vp.Type == VirtualRiderType.MyPersonalBest)
            {
                return userSettingsManager.GetLocalSettings().PersonalBestVirtualRider;
            }
            
            return alreadySelectedVirtualPartners.Contains(vp);
        }
        
        public void AddVirtualPartner(VirtualPartnerData vp)
        {
            if (vp.Type == VirtualRiderType.MyPersonalBest)
            {
                userSettingsManager.SaveLocalSettings(settings =>
                {
                    settings.PersonalBestVirtualRider = true;
                });
                return;
            }
            
            // A partner already in the list is ignored, so nothing is saved twice.
            if (alreadySelectedVirtualPartners.Contains(vp))
            {
                return;
            }
            
            alreadySelectedVirtualPartners.Add(vp);
            virtualPartnerManager.SaveChosenVirtualPartners(routeId, alreadySelectedVirtualPartners);
            ReloadFriendsSection();
        }
        
        public void RemoveVirtualPartner(VirtualPartnerData vp)
        {
            if (vp.Type == VirtualRiderType.MyPersonalBest)
            {
                userSettingsManager.SaveLocalSettings(settings =>
                {
                    settings.PersonalBestVirtualRider = false;
                });
                return;
            }
            
            // Removing a partner that is absent changes nothing in the list, but the list is still
            // saved and the section redrawn.
            alreadySelectedVirtualPartners.Remove(vp);
            virtualPartnerManager.SaveChosenVirtualPartners(routeId, alreadySelectedVirtualPartners);
            ReloadFriendsSection();
        }

        private void ReloadFriendsSection()
        {
            screen.SetFriendsSection(friendVirtualPartners, alreadySelectedVirtualPartners);
        }
    }
}
