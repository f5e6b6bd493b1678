/*
 * Coins, experience and avatar parts granted for one stage or for the whole challenge; Parts
 * starts as an empty list.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeVirtualRewardsData
    {
        public int Coins { get; set; }
        public int Experience { get; set; }
        public List<GlobalChallengeVirtualRewardAvatarPartData> Parts { get; set; } = new();
    }
}
