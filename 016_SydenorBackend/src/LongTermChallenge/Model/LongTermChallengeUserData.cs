/*
 * Holds the user's join flag and per-stage completion entries, matched to stages by Id.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeUserData
    {
        public bool HasJoined { get; set; }
        public List<LongTermChallengeUserStageData> Stages { get; set; }
    }
}
