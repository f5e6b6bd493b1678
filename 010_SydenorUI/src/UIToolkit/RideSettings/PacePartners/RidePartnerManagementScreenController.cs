/*
 * Runs the ride-partner management screen. It keeps pace partners, adaptive pace partners and
 * virtual partners in sync between user settings, the partner managers and the view. Outside a
 * ride, Init starts a route pass simulation. That simulation feeds both the finish-time estimate
 * for each pace partner and a one-off suggested power for new or auto-calculated partners. Section
 * rebuilds run asynchronously: each one cancels the previous one and is also cancelled on close.
 * Settings-changed and selection messages trigger reloads, so every settings save ends up
 * refreshing the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.Training.Simulation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.UIToolkit.RideSettings.VirtualPartners;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.RideSettings.PacePartners
{
    public class RidePartnerManagementScreenController : UitkScreenController, IHandle<SelectedVirtualPartnersUpdatedMessage>,
        IHandle<UserSettingsLocalChangedMessage>, IHandle<UserSettingsRemoteChangedMessage>
    {
        /// <summary>
        /// Passed as the limit when fetching the personal record and friends' virtual partners.
        /// </summary>
        private const int FriendsLimit = 10;
        private RidePartnerManagementScreen screen;
        private IUserSettingsManager userSettingsManager;
        private IVirtualPartnerManager virtualPartnerManager;
        private PacePartnerManager pacePartnerManager;
        /// <summary>
        /// Pace partner ids that are still waiting for a suggested power; the view reads this set
        /// through IsPpCalculating.
        /// </summary>
        private readonly HashSet<int> calculatingPpIds = new();

        private Task<RoutePassSimulation> simulationTask;
        /// <summary>
        /// Created on first use and then shared, so every pending suggestion awaits the same single
        /// drafting simulation.
        /// </summary>
        private Task<double> suggestionTask;
        /// <summary>
        /// Keyed by W/kg in tenths, rounded away from zero: 3.25 becomes 33 and 3.24 becomes 32, so
        /// 3.21 and 3.24 share one simulated time.
        /// </summary>
        private readonly Dictionary<int, TimeSpan> etaCacheByWkg = new();
        private CancellationTokenSource sectionUpdateCts;
        private bool openedInRide;

        private int RouteId => pacePartnerManager.RouteId;
        private float BaseWeight => pacePartnerManager.BaseWeight;

        public bool IsPpCalculating(int ppId) => calculatingPpIds.Contains(ppId);
        /// <summary>
        /// A missing auto-calculated list counts as empty, so the answer is false.
        /// </summary>
        public bool IsAutoCalculated(int ppId) => Array.IndexOf(
            userSettingsManager.GetRemoteSettings().AutoCalculatedPacePartnerIds ?? Array.Empty<int>(), ppId) >= 0;

        public List<VirtualPartnerData> ChosenVirtualPartners { get; private set; } = new();
        private List<VirtualPartnerData> friendVirtualPartners = new();
        public VirtualPartnerData PersonalRecordVirtualPartner { get; private set; }

        public bool ShowPersonalRecord => userSettingsManager.GetLocalSettings().PersonalBestVirtualRider &&
                                          PersonalRecordVirtualPartner != null;

        protected override void Awake()
        {
            base.Awake();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            virtualPartnerManager = IoC.Get<IVirtualPartnerManager>();
            screen = baseScreen as RidePartnerManagementScreen;
            // The predicate returns true only the first time, when it sets the flag; after that it
            // leaves settings untouched.
            IoC.Get<IUserSettingsManager>().SaveRemoteSettingsIf(x =>
            {
                if (x.IsFlagTrue("pace-partners-discovered"))
                    return false;
                x.SetFlag("pace-partners-discovered", true);
                return true;
            });
        }

        public void Init(int routeIdToSet, bool inRide, PacePartnerManager manager)
        {
            // A caller can pass in an existing manager to share its state; otherwise a new manager
            // is built for this route.
            pacePartnerManager = manager ?? new PacePartnerManager(routeIdToSet, inRide);
            openedInRide = inRide;

            // In-ride screens leave simulationTask null, so finish-time estimates come out as zero
            // and suggestions as NaN.
            if (!inRide)
            {
                simulationTask = RoutePassSimulation.Prepare(routeIdToSet, destroyCancellationToken);
                simulationTask.AsyncCall();

                var settings = userSettingsManager.GetRemoteSettings();
                var existingIds = new HashSet<int>(settings.PacePartners.Select(pp => pp.Item1));
                // Restarts the suggestion for auto-calculated ids that still belong to a pace
                // partner; stale ids in the list are skipped.
                foreach (var ppId in settings.AutoCalculatedPacePartnerIds ?? Array.Empty<int>())
                {
                    if (!existingIds.Contains(ppId)) continue;
                    calculatingPpIds.Add(ppId);
                    ApplySuggestedWkg(ppId).AsyncCall();
                }
            }

            UpdatePacePartnersSection().AsyncCall();

            if (!inRide)
            {
                LoadInitialVirtualPartners().AsyncCall();
            }
        }

        public override void OnClose()
        {
            sectionUpdateCts?.Cancel();
            sectionUpdateCts?.Dispose();
            sectionUpdateCts = null;
            base.OnClose();
        }

        private async Task LoadInitialVirtualPartners()
        {
            // Friends are awaited first so the personal record is known before the chosen list is
            // shown.
            await TrySetFriendVirtualPartners();

            ChosenVirtualPartners = virtualPartnerManager.LoadChosenVirtualPartners(RouteId);
            screen.ReloadVirtualPartners();
        }

        public void SetFlagOpenedFromRideMenu()
        {
            IoC.Get<IUserSettingsManager>().SaveRemoteSettingsIf(x =>
            {
                if (x.IsFlagTrue("pace-partners-in-ride-discovered"))
                    return false;
                x.SetFlag("pace-partners-in-ride-discovered", true);
                return true;
            });
        }

        private async Task TrySetFriendVirtualPartners()
        {
            try
            {
                var (personalRecord, friends) =
                    await virtualPartnerManager.GetVirtualPartners(RouteId, limit: FriendsLimit);
                PersonalRecordVirtualPartner = personalRecord;
                friendVirtualPartners = friends;
            }
            catch (Exception e)
            {
                // Both are cleared, so the selection screen receives a null friends list after a
                // failure.
                Log.Error(e, "Failed to load virtual partners. Personal record and friends' virtual partners will not be available.");
                PersonalRecordVirtualPartner = null;
                friendVirtualPartners = null;
            }
        }

        public void AddPacePartner()
        {
            var settings = userSettingsManager.GetRemoteSettings();
            var usedIds = settings.PacePartners.Select(pp => pp.Item1)
                .Concat(settings.AdaptivePacePartners ?? Array.Empty<int>()).ToList();
            // Regular and adaptive partners share one id space and one overall cap.
            if (usedIds.Count >= PacePartnerHelper.MaxCount)
                return;

            // Find the lowest available ID
            var newId = Enumerable.Range(0, PacePartnerHelper.MaxCount).First(i => usedIds.All(existing => existing != i));

            // Marks the lowest free id in 0..MaxCount-1 as calculating. Example: if ids {0, 1, 3}
            // are used, 2 is chosen.
            calculatingPpIds.Add(newId);
            pacePartnerManager.AddPacePartner(false);
            ApplySuggestedWkg(newId).AsyncCall();
        }

        private async Task ApplySuggestedWkg(int ppId)
        {
            try
            {
                suggestionTask ??= ComputeSuggestion();
                var suggestion = await suggestionTask;
                // NaN, zero, infinite or subnormal results leave the partner's power untouched and
                // do not mark it as auto-calculated.
                if (!double.IsNormal(suggestion)) return;

                var user = IoC.Get<IUserProfileManager>().GetUser();
                var sweetSpotWatts = (float)(user.Ftp * 0.8f);
                // Example: FTP 250 and weight 75 give 200 W, which is 2.667 W/kg; a factor of 1.2
                // makes that 3.2 W/kg.
                var suggestedWkg = (float)(sweetSpotWatts / user.Weight * suggestion);
                // Marked before the power update, so IsAutoCalculated is already true when the
                // update is saved.
                MarkAsAutoCalculated(ppId);
                // Removed before the power update, so anything that reacts to the saved change
                // sees the partner as finished calculating.
                calculatingPpIds.Remove(ppId);
                // Saved to settings as an edit is, but without the edit's analytics event.
                pacePartnerManager.UpdateRiderPower(ppId, suggestedWkg, logAnalytics: false);
            }
            finally
            {
                // Runs even on an early return or an exception, so the view never stays stuck in
                // the calculating state.
                calculatingPpIds.Remove(ppId);
                screen.SetPpCalculating(ppId, false);
            }
        }

        private void MarkAsAutoCalculated(int ppId)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                var existing = s.AutoCalculatedPacePartnerIds ?? Array.Empty<int>();
                // Returning false keeps the id unique and skips the save when nothing changed.
                if (Array.IndexOf(existing, ppId) >= 0)
                    return false;
                s.AutoCalculatedPacePartnerIds = existing.Append(ppId).ToArray();
                return true;
            });
        }

        private void RemoveFromAutoCalculated(int ppId)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                var existing = s.AutoCalculatedPacePartnerIds ?? Array.Empty<int>();
                if (Array.IndexOf(existing, ppId) < 0)
                    return false;
                // Keeps every other id and drops each copy of this one.
                s.AutoCalculatedPacePartnerIds = Array.FindAll(existing, id => id != ppId);
                return true;
            });
        }

        private async Task<double> ComputeSuggestion()
        {
            // Returning NaN here makes ApplySuggestedWkg exit early through its IsNormal check.
            if (simulationTask == null) return double.NaN;
            var simulation = await simulationTask;
            if (simulation == null) return double.NaN;

            var user = IoC.Get<IUserProfileManager>().GetUser();
            var sweetSpotWatts = user.Ftp * 0.8f;
            var sweetSpotWkg = sweetSpotWatts / user.Weight;
            // Uses CancellationToken.None, because the shared task may be awaited by several
            // partners after the caller that started it is gone.
            return await simulation.SimulateDraftingSavings(
                sweetSpotWkg, pacePartnerCount: 1, CancellationToken.None);
        }

        public void AddAdaptivePacePartner() => pacePartnerManager.AddPacePartner(true);

        public void ShowVirtualPartnerSelectionScreen()
        {
            // when changing in-ride virtual partners, selectionScreen updates UI state and ChosenVirtualPartners
            var selectionScreen = Screens.Create<VirtualPartnerSelectionScreen>();
            selectionScreen.Init(RouteId, PersonalRecordVirtualPartner, friendVirtualPartners);
            Screens.Push(selectionScreen);
        }

        /// <summary>
        /// The auto-calculated entry is cleared first, so a partner added later under the same id
        /// is not recalculated on the next Init.
        /// </summary>
        public void RemovePacePartner(int id, bool adaptive)
        {
            RemoveFromAutoCalculated(id);
            pacePartnerManager.RemovePacePartner(id, adaptive);
        }

        private void UpdateRiderPower(int id, float wkg) => pacePartnerManager.UpdateRiderPower(id, wkg);

        public void GroupAdjustRiderPower(bool increase) => pacePartnerManager.GroupAdjustRiderPower(increase);

        public void EditPacePartner(int id)
        {
            var editScreen = Screens.Create<EditPacePartnerScreen>();
            // The id must be present in PacePartners; First throws otherwise.
            var currentWkg = userSettingsManager.GetRemoteSettings().PacePartners.First(x => x.Item1 == id).Item2;
            editScreen.Init(RouteId, id, BaseWeight, currentWkg, openedInRide);
            // assigning +=, not =, because we want to keep the event subscriptions in base class
            editScreen.RiderChanged += newWkg =>
            {
                // User explicitly changed values; disable auto calculation
                RemoveFromAutoCalculated(id);
                // Saving the new power through the manager raises a remote settings change, and
                // that refreshes the section.
                UpdateRiderPower(id, newWkg);
            };
            Screens.Push(editScreen);
        }


        private async Task UpdatePacePartnersSection()
        {
            // Cancels any rebuild still running, so only the newest one writes to the view.
            sectionUpdateCts?.Cancel();
            sectionUpdateCts?.Dispose();
            // Linked to the component's destroy token, so destroying the object also stops the
            // rebuild.
            var cts = sectionUpdateCts = CancellationTokenSource.CreateLinkedTokenSource(destroyCancellationToken);
            var ct = cts.Token;

            try
            {
                // The manager must finish loading before the settings lists are read.
                await pacePartnerManager.LoadingTask;

                var settings = userSettingsManager.GetRemoteSettings();
                var adaptivePps = settings.AdaptivePacePartners ?? Array.Empty<int>();
                var pps = settings.PacePartners;

                RoutePassSimulation simulation = null;
                if (simulationTask != null)
                    simulation = await simulationTask;
                // Checked after each await, because a newer rebuild or OnClose may have cancelled
                // this one in the meantime.
                if (ct.IsCancellationRequested)
                    return;

                var ppData = new List<(int, string, string, TimeSpan, float)>();

                foreach (var pp in pps)
                {
                    var (avatarUrl, profileName) = PacePartnerRidersFactory.GetProfileData(pp.Item1);
                    var eta = await GetEta(simulation, pp.Item2, ct);
                    if (ct.IsCancellationRequested)
                        return;
                    ppData.Add((pp.Item1, profileName, avatarUrl, eta, pp.Item2));
                }

                var adaptivePpData = adaptivePps.Select(id =>
                    {
                        var (avatarUrl, profileName) = PacePartnerRidersFactory.GetProfileData(id);
                        return (id, profileName, avatarUrl);
                    })
                    .ToList();

                // Example: with MaxCount 5, 3 regular and 2 adaptive partners disable both add
                // buttons.
                var canAdd = pps.Length + adaptivePps.Length < PacePartnerHelper.MaxCount;
                // Adaptive partners are capped at 3 on top of the shared overall limit.
                var canAddAdaptive = canAdd && adaptivePps.Length < 3;
                screen.ReloadPacePartners(ppData, canAdd, canAddAdaptive);
                screen.ReloadAdaptivePacePartners(adaptivePpData, canAdd, canAddAdaptive);
            }
            catch (OperationCanceledException)
            {
                // Superseded by a newer update; ignore.
            }
        }

        /// <summary>
        /// Returns zero when there is no simulation or when the simulated time is not positive;
        /// zero results are not cached.
        /// </summary>
        private async Task<TimeSpan> GetEta(RoutePassSimulation simulation, float wkg, CancellationToken ct)
        {
            if (simulation == null) return TimeSpan.Zero;

            var key = (int)MathF.Round(wkg * 10f, MidpointRounding.AwayFromZero);
            if (etaCacheByWkg.TryGetValue(key, out var cached)) return cached;

            var (seconds, _) = await simulation.SimulatePass(wkg, ct);
            if (seconds <= 0) return TimeSpan.Zero;

            var result = TimeSpan.FromSeconds(seconds);
            etaCacheByWkg[key] = result;
            return result;
        }

        public void RemoveVirtualPartner(VirtualPartnerData partnerToRemove)
        {
            // The personal best is not a list entry; it is switched off through a local setting,
            // which also raises a local-settings message.
            if (partnerToRemove.Type == VirtualRiderType.MyPersonalBest)
            {
                userSettingsManager.SaveLocalSettings(settings => settings.PersonalBestVirtualRider = false);
                screen.ReloadVirtualPartners();
            }
            else
            {
                // The remaining list is saved for this route only.
                ChosenVirtualPartners.Remove(partnerToRemove);
                virtualPartnerManager.SaveChosenVirtualPartners(RouteId, ChosenVirtualPartners);
            }
        }

        // subscribe to messages
        void IHandle<SelectedVirtualPartnersUpdatedMessage>.Handle(SelectedVirtualPartnersUpdatedMessage message)
        {
            // A null message produces a null route id that never equals RouteId, so the method
            // returns early.
            if (message?.TargetRouteId != RouteId) return;
            ChosenVirtualPartners = message.SelectedPartners.ToList();
            screen.ReloadVirtualPartners();
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            // Reloads on every local settings change because ShowPersonalRecord depends on local
            // settings.
            if (message?.Data is null) return;
            screen.ReloadVirtualPartners();
        }

        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            if (message?.Data is null) return;
            // Each remote save rebuilds the pace partner section and cancels any rebuild already
            // in progress.
            UpdatePacePartnersSection().AsyncCall();
        }
    }
}
