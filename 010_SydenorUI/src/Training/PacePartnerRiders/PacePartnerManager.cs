/*
 * Reads and rewrites the user's remote pace partner settings for the ride-partner management
 * screens, and fires an analytics event for each change. Regular partners are stored as (Id, Wkg)
 * pairs and adaptive partners as bare ids, and both share one id space. Each mutating method reads
 * the current settings, builds a new array and saves it through SaveRemoteSettings. The
 * constructor starts loading the user profile, and until LoadingTask completes, BaseWkg and
 * BaseWeight hold 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Route.PacePartner.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.UIToolkit.Common.Analytics;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Training.PacePartnerRiders
{
    public sealed class PacePartnerManager
    {
        public Task LoadingTask { get; private set; }
        /// <summary>
        /// Defaults to -1 but is set by the constructor; here it is only used to tag analytics
        /// events.
        /// </summary>
        public readonly int RouteId = -1;

        /// <summary>
        /// Starting power for a regular partner added to an empty list, derived from the profile's
        /// FTP and weight.
        /// </summary>
        public float BaseWkg;
        public float BaseWeight;

        private readonly IUserSettingsManager userSettingsManager;
        private readonly IUserProfileManager userProfileManager;
        private readonly string pacePartnersManagementAnalyticsName;

        /// <summary>
        /// Invoked with the increase flag, and only for group adjustments marked as external
        /// commands.
        /// </summary>
        public Action<bool> PacePartnersGroupAdjustedExternally;

        #region Interface

        public PacePartnerManager(int routeIdToSet, bool inRide)
        {
            RouteId = routeIdToSet;
            pacePartnersManagementAnalyticsName =
                inRide ? "ride-partners/in-ride-management" : "ride-partners/pre-ride-management";
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            LoadingTask = LoadPacePartners();
            LoadingTask.AsyncCall();
        }

        public List<(int Id, float Wkg)> GetPacePartners()
        {
            // Returns a copy of the regular partners only, or null when none are stored.
            return userSettingsManager.GetRemoteSettings().PacePartners?.ToList();
        }

        public async Task<IUserProfile> LoadPacePartners()
        {
            var profile = await userProfileManager.GetUserAsync();
            BaseWeight = profile.Weight;
            BaseWkg = PacePartnerHelper.GetPacePartnerDefaultWkg(profile.Ftp, profile.Weight);
            return profile;
        }

        /// <summary>
        /// Adds one partner under the lowest free id, either adaptive (id only) or regular (id plus
        /// Wkg).
        /// </summary>
        public void AddPacePartner(bool adaptive = false)
        {
            var remoteData = userSettingsManager.GetRemoteSettings();
            var pps = remoteData.PacePartners ?? Array.Empty<(int Id, float Wkg)>();
            var adaptivePps = remoteData.AdaptivePacePartners ?? Array.Empty<int>();

            var usedIds = pps
                .Select(pp => pp.Id)
                .Concat(adaptivePps)
                .ToList();

            // Find first available ID not in usedIds
            var maxCount = PacePartnerHelper.MaxCount;
            // The combined count caps partners at MaxCount; with fewer entries than that, some
            // value in 0..MaxCount-1 must be free, so First below cannot throw.
            if (usedIds.Count >= maxCount)
                return;
            // Scans upward from 0: with used ids 0, 1 and 3, the new id is 2.
            var id = Enumerable.Range(0, maxCount)
                .First(i => usedIds.All(id => id != i));

            // Update adaptive pace partners if adaptive is true
            if (adaptive)
            {
                adaptivePps = adaptivePps.Append(id).ToArray();

                userSettingsManager.SaveRemoteSettings(s => { s.AdaptivePacePartners = adaptivePps; });

                AnalyticsExtensions.Fire(pacePartnersManagementAnalyticsName,
                    $"pace-partner-add/id/{id}/wkg/adaptive/routeId/{RouteId}");
            }
            else
            {
                // Update regular pace partners
                var wkg = pps.Any() ? pps.Last().Wkg : BaseWkg;
                // The appended Wkg copies the last partner's power, or BaseWkg when the list is
                // empty.
                pps = pps.Append((id, wkg)).ToArray();

                userSettingsManager.SaveRemoteSettings(s => { s.PacePartners = pps; });

                AnalyticsExtensions.Fire(pacePartnersManagementAnalyticsName,
                    $"pace-partner-add/id/{id}/wkg/{wkg.ToString("F1", CultureInfo.InvariantCulture)}/routeId/{RouteId}");
            }
        }

        /// <summary>
        /// Shifts every regular partner's power by 0.1 at once; adaptive partners are untouched,
        /// and nothing happens when there are no regular partners.
        /// </summary>
        public void GroupAdjustRiderPower(bool increase, bool isExternalCommand = false)
        {
            var pps = userSettingsManager.GetRemoteSettings().PacePartners;
            if (pps.IsNullOrEmpty())
                return;

            var updatedPps = new (int Id, float Wkg)[pps.Length];
            for (var i = 0; i < pps.Length; i++)
            {
                var pp = pps[i];
                var wkg = increase ? pp.Wkg + 0.1f : pp.Wkg - 0.1f;
                // Rounds to one decimal and clamps to 0.5..5.5: 3.0 + 0.1 gives 3.1, while 5.5 +
                // 0.1 gives 5.6, which is clamped back to 5.5.
                wkg = Mathf.Clamp(MathF.Round(wkg, 1), 0.5f, 5.5f);
                updatedPps[i] = (pp.Id, wkg);
            }

            userSettingsManager.SaveRemoteSettings(s => { s.PacePartners = updatedPps; });

            AnalyticsExtensions.Fire(pacePartnersManagementAnalyticsName,
                $"pace-partner-group-edit/{(increase ? "increase" : "decrease")}/routeId/{RouteId}");

            if (isExternalCommand)
                PacePartnersGroupAdjustedExternally?.Invoke(increase);
        }

        /// <summary>
        /// Removes the id from the list the flag selects; an id absent from that list changes
        /// nothing and fires no event.
        /// </summary>
        public void RemovePacePartner(int id, bool adaptive)
        {
            var remoteData = userSettingsManager.GetRemoteSettings();

            // Remove from adaptive pace partners if adaptive is true
            if (adaptive)
            {
                var adaptivePps = remoteData.AdaptivePacePartners ?? Array.Empty<int>();
                if (!adaptivePps.Contains(id))
                    return;

                adaptivePps = adaptivePps.Where(x => x != id).ToArray();

                userSettingsManager.SaveRemoteSettings(s => { s.AdaptivePacePartners = adaptivePps; });

                AnalyticsExtensions.Fire(pacePartnersManagementAnalyticsName,
                    $"pace-partner-remove/id/{id}/wkg/adaptive/routeId/{RouteId}");
            }
            else
            {
                // Remove from regular pace partners
                var pps = remoteData.PacePartners;
                // With no match, FirstOrDefault yields (0, 0), which the check below treats as not
                // found.
                var ppToRemove = pps.FirstOrDefault(pp => pp.Id == id);
                if (ppToRemove.Id == default && ppToRemove.Wkg == default)
                    return;

                pps = pps.Where(x => x.Id != ppToRemove.Id).ToArray();
                userSettingsManager.SaveRemoteSettings(s => { s.PacePartners = pps; });

                AnalyticsExtensions.Fire(pacePartnersManagementAnalyticsName,
                    $"pace-partner-remove/id/{ppToRemove.Id}/wkg/{ppToRemove.Wkg.ToString("F1", CultureInfo.InvariantCulture)}/routeId/{RouteId}");
            }
        }

        /// <summary>
        /// Rounds to one decimal and clamps to 0.5..5.5 (3.04 becomes 3.0, 7 becomes 5.5), then
        /// saves only if the id exists and the value differs beyond Mathf.Approximately, so
        /// repeated identical edits write nothing.
        /// </summary>
        public void UpdateRiderPower(int id, float wkg, bool logAnalytics = true)
        {
            var pps = userSettingsManager.GetRemoteSettings().PacePartners;
            var ppData = pps.FirstOrDefault(pp => pp.Id == id);
            var guardedWkg = Mathf.Clamp(MathF.Round(wkg, 1), 0.5f, 5.5f);

            if ((ppData.Id == default && ppData.Wkg == default) ||
                Mathf.Approximately(ppData.Wkg, guardedWkg))
                return;

            // Replaces only the matching entry, keeping the other entries and their order.
            pps = pps.Select(x => x.Id == id
                ? (id, guardedWkg)
                : x).ToArray();
            userSettingsManager.SaveRemoteSettings(s => { s.PacePartners = pps; });
            var oldWkg = ppData.Wkg.ToString("F1", CultureInfo.InvariantCulture);
            var newWkg = guardedWkg.ToString("F1", CultureInfo.InvariantCulture);
            if (logAnalytics)
                AnalyticsExtensions.Fire(pacePartnersManagementAnalyticsName,
                    $"pace-partner-edit/id/{ppData.Id}/wkg-old/{oldWkg}/wkg-new/{newWkg}/routeId/{RouteId}");
        }

        #endregion
    }
}
