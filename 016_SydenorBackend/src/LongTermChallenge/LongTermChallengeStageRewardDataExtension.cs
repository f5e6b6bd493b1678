/*
 * Classifies a reward by its first non-empty kind, checking coins, then experience, then parts; 5
 * coins plus some parts gives Coins, and a null reward falls through to None.
 */
using PeldaRia.Utils;
using Sydenor.Backend.LongTermChallenge.Model;

namespace Sydenor.Backend.LongTermChallenge
{
    public static class LongTermChallengeStageRewardDataExtension
    {
        public static RewardType GetRewardType(this LongTermChallengeStageRewardData data)
        {
            return data switch
            {
                { Coins: > 0 } => RewardType.Coins,
                { Experience: > 0 } => RewardType.Experience,
                { Parts: var parts } when !parts.IsNullOrEmpty() => RewardType.Parts,
                _ => RewardType.None
            };
        }
    }
}
