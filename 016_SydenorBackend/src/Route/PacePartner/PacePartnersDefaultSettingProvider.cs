/*
 * Decides how many adaptive pace partners and ghost riders a user gets by default, and writes
 * those defaults to user settings once the user's mandatory data has loaded. Trial status from the
 * subscription manager chooses the source of the count. Trial users get a count from a feature
 * flag. Other users get the length of their remote pace partner list, or else their local ghost
 * rider count. Adaptive partners are returned as the indices 0 to count-1. When the load message
 * arrives, a stored remote list longer than three is cut to its first three entries. A missing
 * list is filled with defaults, together with a matching local ghost rider count.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Subscription;

namespace Sydenor.Backend.Route.PacePartner
{
    public class PacePartnersDefaultSettingProvider
        : EventAggregatorSubscriber,
            IHandle<UserMandatoryDataLoadedMessage>
    {
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IUserSubscriptionManager userSubscriptionManager;

        private const int TrialControlGroupGhostRiderCount = 3;
        private const int NonTrialResetDefaultAdaptivePpCount = 3;

        public PacePartnersDefaultSettingProvider(
            IFeatureFlagManager featureFlagManager,
            IUserSettingsManager userSettingsManager,
            IUserSubscriptionManager userSubscriptionManager) : base(null, true)
        {
            this.featureFlagManager = featureFlagManager;
            this.userSettingsManager = userSettingsManager;
            this.userSubscriptionManager = userSubscriptionManager;
        }

        public int[] GetResetAdaptivePacePartners() 
            => GetDefaultAdaptivePacePartners(reset: true);

        /// <summary>
        /// For trial users, ghost riders are offered only when the flag grants no adaptive
        /// partners. For example, a flag of 2 gives 0 ghost riders and a flag of 0 gives 3.
        /// Non-trial users always get 0.
        /// </summary>
        public int GetResetGhostRidersCount()
        {
            int[] adaptivePps = GetDefaultAdaptivePacePartners(reset: true);

            // Comparing with true counts a null manager or a null subscription as not in trial.
            if (userSubscriptionManager?.UserSubscription?.IsInTrial == true)
                return adaptivePps.Length > 0 ? 0 : TrialControlGroupGhostRiderCount;

            return 0;
        }

        /// <summary>
        /// Always returns an empty array. SaveAdaptivePacePartnerSetting writes this result as the
        /// fixed PacePartners list.
        /// </summary>
        public (int Index, float Wkg)[] GetDefaultPacePartners()
            => Array.Empty<(int Index, float Wkg)>();

        private int[] GetDefaultAdaptivePacePartners(bool reset = false)
        {
            int count;
            if (userSubscriptionManager?.UserSubscription?.IsInTrial == true)
            {
                // The reset flag has no effect in this branch; trial users always get the
                // feature-flag count.
                count = featureFlagManager.GetInt(
                    FeatureFlag.DefaultAdaptivePacePartnersCount,
                    0
                );
            }
            else
            {
                count = GetDefaultAdaptivePpCountForNonTrialUser(reset);
            }

            // Turns the count into indices, for example a count of 3 gives [0, 1, 2]. A negative
            // count makes Enumerable.Range throw ArgumentOutOfRangeException.
            return Enumerable.Range(0, count).ToArray();
        }

        private int GetDefaultAdaptivePpCountForNonTrialUser(bool reset = false)
        {
            UserSettingsDataLocal localCache = userSettingsManager.GetLocalSettings();
            UserSettingsDataRemote remoteCache = userSettingsManager.GetRemoteSettings();

            // A null PacePartners array makes the lifted comparison false. For example, 2 stored
            // partners give 2 without reset and 3 with reset.
            if (remoteCache.PacePartners?.Length > 0)
                return reset ? NonTrialResetDefaultAdaptivePpCount : remoteCache.PacePartners.Length;

            // With no remote pace partners stored, the local ghost rider count becomes the
            // adaptive count unless reset is set.
            return reset ? NonTrialResetDefaultAdaptivePpCount : localCache.GhostRiderCount;
        }

        private void SaveAdaptivePacePartnerSetting(int[] adaptivePacePartners)
        {
            var defaultPacePartners = GetDefaultPacePartners();

            // Always save the selection to the remote settings
            userSettingsManager.SaveRemoteSettings(s => {
                s.AdaptivePacePartners = adaptivePacePartners;
                s.PacePartners = defaultPacePartners;
            });

            // If the user is in trial and no pp is selected, add default ghost riders.
            // Otherwise, ghost riders are turned off
            if (userSubscriptionManager?.UserSubscription?.IsInTrial == true)
            {
                // For trial users, 3 ghost riders are kept only when no adaptive partner is
                // chosen; otherwise ghost riders are set to 0.
                int numOfGhostRiders = (adaptivePacePartners.Length == 0)
                    ? TrialControlGroupGhostRiderCount
                    : 0;

                userSettingsManager.SaveLocalSettings(s => {
                    s.GhostRiderCount = numOfGhostRiders;
                });
            }
            else
            {
                userSettingsManager.SaveLocalSettings(s => {
                    s.GhostRiderCount = 0;
                });
            }
        }

        /// <summary>
        /// Implemented explicitly, so the handler can only be called through the IHandle interface.
        /// </summary>
        void IHandle<UserMandatoryDataLoadedMessage>.Handle(UserMandatoryDataLoadedMessage _)
        {
            var adaptivePps = userSettingsManager.GetRemoteSettings();
            // Take keeps the original order, for example [4, 1, 7, 2, 9] becomes [4, 1, 7]. Only
            // AdaptivePacePartners is rewritten in this branch.
            if (adaptivePps.AdaptivePacePartners?.Length > 3)
            {
                var cappedAdaptivePps = adaptivePps.AdaptivePacePartners.Take(3);
                userSettingsManager.SaveRemoteSettings(s => {
                    s.AdaptivePacePartners = cappedAdaptivePps.ToArray();
                });
            }
            else if (adaptivePps?.AdaptivePacePartners == null)
            {
                SaveAdaptivePacePartnerSetting(
                    GetDefaultAdaptivePacePartners(reset: false)
                );
            }
        }
    }
}
