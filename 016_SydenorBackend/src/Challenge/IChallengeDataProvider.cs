/*
 * Fetches challenges with an optional filter, and registers or unregisters by challenge id,
 * reporting success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Challenge.Models;

namespace Sydenor.Backend.Challenge
{
    public interface IChallengeDataProvider
    {
        Task<IReadOnlyList<ChallengeItem>> GetChallengesAsync(ChallengesQueryFilter filter = null);

        Task<bool> RegisterToChallengeAsync(string challengeId);

        Task<bool> UnregisterFromChallengeAsync(string challengeId);
    }
}
