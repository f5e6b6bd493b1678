// Stand-in for the app's servers: the app's other data (misc.json): the terms of service (each
// effective from a date; a rider consents to one), the loading screens' tips, what is new in each
// app version, the settings' hints and the classic (non-smart) trainers' power curves. Also the
// subscription, which answers unpaid: no subscription, no daily pass, no free-meter budget, unless
// a test sets a rider paid.
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.Subscription;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private readonly Dictionary<string, DateTime> paidUntil = new Dictionary<string, DateTime>();

        public MiscCatalog Misc { get; private set; }

        private void SeedMisc() => Misc = Seed<MiscCatalog>("misc.json");

        /// <summary>
        /// The terms in effect now and where the rider stands: consented to them, to older ones
        /// (asked to consent again), or to none yet.
        /// </summary>
        public ConsentOverviewContractData ConsentOverview(Account rider)
        {
            var latest = Misc.TermsOfService.Where(t => t.EffectiveFrom <= DateTime.UtcNow).Max(t => t.Id);
            lock (Gate)
                return new ConsentOverviewContractData
                {
                    LatestEffectiveTermId = latest,
                    Status = rider.ConsentedTermsId == latest ? TosStatus.Latest : rider.ConsentedTermsId == null ? TosStatus.New : TosStatus.UpdateRequested
                };
        }

        public bool Consent(Account rider, int termsId)
        {
            if (Misc.TermsOfService.All(t => t.Id != termsId))
                return false;
            lock (Gate)
                rider.ConsentedTermsId = termsId;
            return true;
        }

        /// <summary>
        /// A test's own call (no route leads here): the rider has a subscription for the time given.
        /// </summary>
        public void SetPaid(Account rider, TimeSpan duration)
        {
            lock (Gate)
                paidUntil[rider.Uid] = DateTime.UtcNow + duration;
        }

        public UserSubscriptionOverviewContractData Subscription(Account rider)
        {
            lock (Gate)
            {
                var left = paidUntil.TryGetValue(rider.Uid, out var until) ? until - DateTime.UtcNow : TimeSpan.Zero;
                return new UserSubscriptionOverviewContractData
                {
                    HasAvailableSubscription = left > TimeSpan.Zero,
                    ExpiresInSeconds = (int)Math.Max(0, left.TotalSeconds)
                };
            }
        }

        /// <summary>
        /// The tutorial ride: the catalog's shortest route that is not a video route (a short
        /// first ride), for the rider's kind of riding.
        /// </summary>
        public TutorialRideContractData TutorialRide(Account rider) => new TutorialRideContractData
        {
            RiderType = rider.Segmentation switch
            {
                UserSegmentationProfileType.Adventure => TutorialRideRiderType.Adventure,
                UserSegmentationProfileType.Social => TutorialRideRiderType.Social,
                UserSegmentationProfileType.Training => TutorialRideRiderType.Training,
                UserSegmentationProfileType.Triathlete => TutorialRideRiderType.Triathlon,
                _ => TutorialRideRiderType.Default
            },
            EntityType = TutorialRideEntityType.Route,
            EntityId = Routes.Where(r => !r.IsVideoRoute).OrderBy(r => r.DistanceMeters).First().Id.ToString()
        };
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The terms of service the rider last consented to; null for none.
        /// </summary>
        public int? ConsentedTermsId { get; set; }

        /// <summary>
        /// The rider's answer to the rate box: rated or declined; null before one.
        /// </summary>
        public RateboxInfoStatus? RateBox { get; set; }

        /// <summary>
        /// The app actions the app reported for the rider (trainerConnected, appTourFinished…), by their wire names.
        /// </summary>
        public List<string> AppActions { get; set; } = new List<string>();
    }

    /// <summary>
    /// misc.json: terms of service, loading screens, what is new by app version, settings hints and
    /// classic trainers.
    /// </summary>
    public sealed class MiscCatalog
    {
        public List<TermsOfService> TermsOfService { get; set; }
        public List<LoadingScreenContractData> LoadingScreens { get; set; }
        public Dictionary<string, List<WhatsNewContractData>> WhatsNew { get; set; }
        public List<SettingsHintContractData> SettingsHints { get; set; }
        public List<ClassicTrainerParametersContractData> ClassicTrainers { get; set; }
    }

    public sealed class TermsOfService
    {
        public int Id { get; set; }
        public DateTime EffectiveFrom { get; set; }
    }
}
