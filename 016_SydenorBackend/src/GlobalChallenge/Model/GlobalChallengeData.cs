/*
 * Mutable model of a whole challenge, filled by GlobalChallengeConverter and read by
 * GlobalChallengeController and GlobalChallengeDataExtensions. The order of Stages matters: list
 * position gives the stage number in reward titles and decides which stage counts as previous. The
 * nested objects start as empty instances, so a freshly constructed object has no null children.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string LogoUrl { get; set; }
        public string WebUrl { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double CurrentMeters { get; set; }
        public double MetersPerTierToQualify { get; set; }
        public int RegisteredUsersCount { get; set; }
        public string GradientStopColor { get; set; }
        public string GradientStartColor { get; set; }
        public string TrophyBadgeUrl { get; set; }

        /// <summary>
        /// These defaults apply only to objects built outside the converter; ConvertToModel
        /// overwrites each of them.
        /// </summary>
        public GlobalChallengeRealRewardsData PromoReward { get; set; } = new();
        public GlobalChallengeVirtualRewardsData VirtualRewards { get; set; } = new();
        public List<GlobalChallengeRealRewardsData> RealRewards { get; set; } = new();
        /// <summary>
        /// List order is significant: the current stage is the first Active one, and its previous
        /// stage is the entry just before it.
        /// </summary>
        public List<GlobalChallengeStageData> Stages { get; set; } = new();
        public GlobalChallengeUserData UserData { get; set; } = new();
    }
}
