/*
 * Declares two clocks. The server clock exposes its synchronization state, the time of the last
 * sync and an expiry span, and returns elapsed server time as a double. The other clock gives the
 * current DateTime and Unix milliseconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Utils.DateTimeHelper {
    
    public interface IServerDateTimeProvider {
        
        DateTime ServerTimeUtc { get; }
        
        bool ServerTimeSynchronized { get; }
        
        DateTime SynchronizationDateTimeUtc { get; }
        TimeSpan ServerTimeSynchronizationExpiresIn { get; }

        /// <summary>
        /// Returns void, so a caller cannot await it; use SynchronizeServerTimeAsync when
        /// completion must be awaited.
        /// </summary>
        void StartServerTimeSynchronization(bool forceSync = false, CancellationToken ct = default);

        Task SynchronizeServerTimeAsync(bool forceSync = false, CancellationToken ct = default);

        Task SyncTimeIfNeeded(CancellationToken cancellationToken);
        
        double GetServerTimeSince(DateTime time);
    }

    public interface ICurrentDateTimeProvider
    {
        DateTime GetNow();
        
        long UnixTimeMilliseconds();
    }
}
