/*
 * Turns the virtual partners saved for a route into rider definitions. Saved choices are read
 * through the DAO and the personal record can be added via GetVirtualPartners. Each partner's
 * activity is then downloaded in parallel and paired back to its partner by activity id. The DAO
 * is keyed by the user uid read once at construction. Saving writes through it and then publishes
 * a SelectedVirtualPartnersUpdatedMessage. Load and download failures are logged and become empty
 * lists or dropped entries, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.User;
using PeldaRia.Logging;

namespace Sydenor.Backend.Training.Riders.VirtualPartner
{
    /// <summary>
    /// Carries the route id and the partner list just saved. A null list throws
    /// ArgumentNullException.
    /// </summary>
    public class SelectedVirtualPartnersUpdatedMessage
    {
        public int TargetRouteId { get; }
        public IReadOnlyList<VirtualPartnerData> SelectedPartners { get; }

        public SelectedVirtualPartnersUpdatedMessage(int targetRouteId, List<VirtualPartnerData> selectedPartners)
        {
            this.TargetRouteId = targetRouteId;
            this.SelectedPartners = selectedPartners ?? throw new ArgumentNullException(nameof(selectedPartners));
        }
    }

    public class VirtualPartnerManager : EventAggregatorSubscriber, IVirtualPartnerManager
    {
        private static readonly NLog.ILogger Logger = SydenorLogger.GetLogger();

        /// <summary>
        /// Caps the saved partners used per request. The personal record is added after this cap,
        /// so up to 51 activities can be downloaded.
        /// </summary>
        private const int VirtualPartnersLimit = 50;

        private readonly IBffRoutesClient routesClient;
        private readonly IBffActivityClient activityClient;

        private readonly VirtualPartnerDao dao;

        /// <summary>
        /// The uid is read once here, so a later user change does not re-key the DAO.
        /// </summary>
        public VirtualPartnerManager(IUserProfileManager userProfileManager, IBffRoutesClient routesClient, IBffActivityClient activityClient)
            : base(null, true)
        {
            this.routesClient = routesClient;
            this.activityClient = activityClient;
            this.dao = new VirtualPartnerDao(userProfileManager.GetUser().FirebaseUid);
        }

        public async Task<List<VirtualPartnerRiderDefinition>> GetVirtualPartnerRiderDefinitions(int routeId, bool includePr, CancellationToken token)
        {
            // Load chosen virtual partners
            var chosenPartners = this.LoadChosenVirtualPartners(routeId).Take(VirtualPartnersLimit).ToList();

            // Download PR if needed
            if (includePr)
            {
                // Requests one entry at offset 0 only to get the personal record; the returned
                // partner list is ignored.
                var prData = await this.GetVirtualPartners(routeId, limit: 1, offset: 0, ct: token);
                if (prData.personalRecord != null)
                {
                    chosenPartners.Add(prData.personalRecord);
                }
            }
            // Returning here skips all downloads when nothing is saved and no personal record
            // exists.
            if (chosenPartners.Count == 0)
            {
                return new List<VirtualPartnerRiderDefinition>();
            }

            // Download details about chosen virtual partners
            var downloadedActivityData = await this.DownloadVirtualPartnerActivities(chosenPartners, token);
            // Needed because the download lambdas catch every exception, cancellation included, so
            // cancellation only surfaces at this check.
            token.ThrowIfCancellationRequested();

            // Build VirtualPartnerRiderDefinition list
            var activityIdToPartnerMap =
                chosenPartners.ToDictionary(vp => vp.ActivityId, vp => vp, StringComparer.InvariantCulture);
            // The result order follows the downloaded activities, which keep the order of
            // chosenPartners minus failed downloads. Ids are matched with the invariant-culture
            // comparer.
            var result = new List<VirtualPartnerRiderDefinition>();
            foreach (var activityData in downloadedActivityData)
            {
                if (activityIdToPartnerMap.TryGetValue(activityData.ActivityId, out var partner))
                {
                    result.Add(new VirtualPartnerRiderDefinition(partner, activityData));
                }
            }

            return result;
        }

        public void SaveChosenVirtualPartners(int routeId, List<VirtualPartnerData> vps)
        {
            this.dao.Save(routeId, vps);
            // Runs only after Save returns, so a throwing Save sends no message. The message holds
            // the caller's list instance.
            this.messenger.PublishOnBackgroundThread(new SelectedVirtualPartnersUpdatedMessage(targetRouteId: routeId, selectedPartners: vps));
        }

        public async Task<(VirtualPartnerData personalRecord, List<VirtualPartnerData> virtualPartners)> GetVirtualPartners(int routeId, string username = null, double? wkg = null, double? timeSeconds = null, bool friendsOnly = false, int limit = 10, int offset = 0, CancellationToken ct = default)
        {
            // The cast to int? truncates toward zero: 95.7 seconds becomes 95, and null stays
            // null.
            var response = await this.routesClient.GetVirtualPartnersAsync(routeId, username, friendsOnly, wkg, timeSeconds.HasValue ? (int?)timeSeconds : null, limit, offset, ct);
            
            // A null response or null list yields an empty list, each entry tagged AnotherPerson.
            // The personal record below is tagged MyPersonalBest, or is null.
            var virtualPartners = response?.VirtualPartners?.Select(x => new VirtualPartnerData(x, VirtualRiderType.AnotherPerson)).ToList();
            virtualPartners ??= new List<VirtualPartnerData>();

            var personalRecord = response?.PersonalRecord != null ? new VirtualPartnerData(response.PersonalRecord, VirtualRiderType.MyPersonalBest) : null;

            return (personalRecord, virtualPartners);
        }

        private async Task<List<VirtualPartnerActivityContractData>> DownloadVirtualPartnerActivities(IEnumerable<VirtualPartnerData> virtualPartners, CancellationToken token)
        {
            var allActivities = await Task.WhenAll(virtualPartners.Select(async virtualPartner =>
            {
                try
                {
                    return await this.activityClient.GetVirtualPartnerActivityAsync(virtualPartner.ActivityId, token);
                }
                catch (Exception e)
                {
                    // Turning the failure into null keeps one bad activity from failing the whole
                    // Task.WhenAll batch.
                    Logger.Warn(e, "Failed to download virtual partner activity. ActivityId: {ActivityId}", virtualPartner.ActivityId);
                    return null;
                }
            }));

            return allActivities.Where(a => a != null).ToList();
        }

        public List<VirtualPartnerData> LoadChosenVirtualPartners(int routeId)
        {
            try
            {
                // A null from the DAO and any load exception both become an empty list.
                return this.dao.Load(routeId) ?? new List<VirtualPartnerData>();
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Failed to load virtual partners for route: {RouteId}", routeId);
                return new List<VirtualPartnerData>();
            }
        }

        /// <summary>
        /// Keys that are not defined SydenorAttribute values are dropped silently.
        /// </summary>
        public static Dictionary<SydenorAttribute, List<double>> ConvertToSydenorAttributeDictionary(Dictionary<int, List<double>> source)
        {
            // Value lists are carried over as the same instances, and a null source throws
            // ArgumentNullException.
            return source
                .Where(pair => Enum.IsDefined(typeof(SydenorAttribute), pair.Key))
                .ToDictionary(pair => (SydenorAttribute)pair.Key, pair => pair.Value);
        }
    }
}
