using System;
using System.Threading.Tasks;

namespace Sydenor.Backend.Health
{
    /// <summary>
    /// Represents an adapter for interacting with health data systems.
    /// </summary>
    public interface IHealthAdapter
    {
        /// <summary>
        /// Saves one workout session. Energy and distance default to zero, and the session defaults
        /// to indoor.
        /// </summary>
        Task<bool> SaveHealthActivityAsync(
            DateTime  startTime,
            DateTime  endTime,
            double    energyBurned      = 0,
            double    distanceInMeters  = 0,
            bool      isIndoor          = true
        );

        Task<bool> IsHealthIntegrationEnabledByUserAsync();

        /// <summary>
        /// Synchronous check, separate from the asynchronous user-enabled check.
        /// </summary>
        bool IsHealthIntegrationAvailable { get; }
    }
}
