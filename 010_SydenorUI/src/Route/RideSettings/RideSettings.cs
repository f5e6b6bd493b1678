/*
 * Holds the options chosen for one ride on a route as settable properties. From them it derives
 * the total partner count and whether the ghost-rider count and reality level sit at either end of
 * their allowed value lists. The bound checks read lists from the user settings types each time,
 * so they reflect whatever those lists hold when called.
 */
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Route.VirtualPartner;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValueTupleIntFloat = System.ValueTuple<int, float>;

namespace Sydenor.UI.Route.RideSettings
{
    public class RideSettings
    {
        public int RouteId { get; set; }

        public bool IsArRoute { get; set; }
        public bool IsVideoRoute { get; set; }
        public int GhostRidersCount { get; set; }
        /// <summary>
        /// Zero based array of partner power offsets in percents.
        /// </summary>
        public ValueTupleIntFloat[] PacePartners { get; set; }
        /// <summary>
        /// Zero based array of partner power offsets in percents.
        /// </summary>
        public int[] AdaptivePacePartners { get; set; }
        public List<VirtualPartnerData> VirtualPartners { get; set; }
        public float RealityLevel { get; set; }
        public TimeSpan PersonalRecord { get; set; }
        public bool DraftingEnabled { get; set; }
        public bool AutopauseEnabled { get; set; }
        public bool RouteSegmentsEnabled { get; set; }
        public bool WarmupCooldownEnabled { get; set; }
        public bool PersonalRecordComparisonEnabled { get; set; }

        /// <summary>
        /// Adds up virtual, pace and adaptive pace partners, counting a null collection as zero,
        /// and adds one when the personal record takes part. Example: 2 virtual, null pace, 3
        /// adaptive, and comparison on with a 95 s record gives 2 + 0 + 3 + 1 = 6.
        /// </summary>
        public int PartnersCount => (VirtualPartners?.Count ?? 0)
                                            + (PacePartners?.Length ?? 0)
                                            + (AdaptivePacePartners?.Length ?? 0)
                                            + (EnhanceWithPr? 1 : 0);

        /// <summary>
        /// The personal record counts only when a positive time is stored and comparison is
        /// switched on, so a default zero TimeSpan never adds a partner.
        /// </summary>
        private bool EnhanceWithPr => PersonalRecord.TotalSeconds > 0 && PersonalRecordComparisonEnabled;

        /// <summary>
        /// Exact integer comparison with the first listed value, so a count not present in the list
        /// is neither lowest nor highest.
        /// </summary>
        public bool IsLowestGhostRidersCount => GhostRidersCount == UserSettingsDataLocal.GhostRiderCountValues[0];
        public bool IsHighestGhostRidersCount => GhostRidersCount == UserSettingsDataLocal.GhostRiderCountValues[^1];

        /// <summary>
        /// Mathf.Approximately absorbs float rounding, so a stored 0.9999999 still counts as the
        /// default level 1.
        /// </summary>
        public bool IsDefaultRealityLevel => Mathf.Approximately(RealityLevel, 1f);
        public bool IsLowestRealityLevel => Mathf.Approximately(RealityLevel, UserSettingsDataRemote.RealityLevels[0]);
        public bool IsHighestRealityLevel => Mathf.Approximately(RealityLevel, UserSettingsDataRemote.RealityLevels[^1]);
    }
}
