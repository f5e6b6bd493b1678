/*
 * Implements IHealthAdapter with no real health system behind it: saving an activity ignores its
 * arguments and reports success, while the enabled and available checks report false.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;

using UnityEngine.Scripting;

namespace Sydenor.Backend.Health.Adapter
{
    [UsedImplicitly][Preserve]
    public class DummyHealthAdapter : IHealthAdapter
    {
        public Task<bool> SaveHealthActivityAsync(
            DateTime  startTime,
            DateTime  endTime,
            double    energyBurned      = 0,
            double    distanceInMeters  = 0,
            bool      isIndoor          = true
        )
        {
            // The task is already completed, so awaiting the save finishes at once with true.
            return Task.FromResult(true);
        }

        public Task<bool> IsHealthIntegrationEnabledByUserAsync()
        {
            return Task.FromResult(false);
        }

        public bool IsHealthIntegrationAvailable => false;
    }
}
