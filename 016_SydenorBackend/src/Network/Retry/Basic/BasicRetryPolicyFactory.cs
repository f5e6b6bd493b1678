/*
 * Hands out retry policies cached per distinct setup, keyed by RetrySetup value equality; a miss
 * builds a linear policy from the setup's attempt count and base delay.
 */
using System.Collections.Concurrent;
using JetBrains.Annotations;
using Sydenor.Backend.Network.Retry.Linear;

namespace Sydenor.Backend.Network.Retry.Basic
{
    [UsedImplicitly]
    public class BasicRetryPolicyFactory : IRetryPolicyFactory
    {
        readonly ConcurrentDictionary<RetrySetup, IRetryPolicy> policies = new ConcurrentDictionary<RetrySetup, IRetryPolicy>();

        public IRetryPolicy GetRetryPolicy(RetrySetup setup)
        {
            if (policies.TryGetValue(setup, out IRetryPolicy? policy))
            {
                return policy;
            }

            policy = new LinearRetryPolicy(setup.MaxAttempts, setup.BaseDelay);
            // TryAdd leaves any existing entry untouched, yet this caller still gets the policy it
            // just built.
            policies.TryAdd(setup, policy);

            return policy;
        }
    }
}
