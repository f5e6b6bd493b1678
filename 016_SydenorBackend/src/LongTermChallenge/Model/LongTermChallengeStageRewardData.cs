/*
 * Holds reward amounts plus avatar parts; ContainsReward is true when any amount is positive or
 * Parts has a non-null entry, and a null Parts counts as no parts.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeStageRewardData
    {
        public int Coins { get; set; }
        public int Experience { get; set; }
        public List<LongTermChallengeStageRewardAvatarPartData> Parts { get; set; } = new List<LongTermChallengeStageRewardAvatarPartData>();

        public bool ContainsReward() => Coins > 0 || Experience > 0 || (Parts?.Any(part => part != null) ?? false);
    }
}
