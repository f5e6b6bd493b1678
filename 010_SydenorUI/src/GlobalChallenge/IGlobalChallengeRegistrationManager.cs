/*
 * Asynchronous challenge registration; the token defaults to none, so callers may omit it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.UI.GlobalChallenge
{
    public interface IGlobalChallengeRegistrationManager
    {
        Task RegisterForChallengeAsync(CancellationToken ct = default);
    }
}
