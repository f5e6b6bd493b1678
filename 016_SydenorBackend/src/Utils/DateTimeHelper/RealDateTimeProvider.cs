/*
 * Reads the system clock in UTC. Each call reads the clock afresh, so two calls can return
 * different instants.
 */
using System;

namespace Sydenor.Backend.Utils.DateTimeHelper
{
    /// <summary>
    /// The machine's clock, in UTC.
    /// </summary>
    public class RealDateTimeProvider : ICurrentDateTimeProvider
    {
        public DateTime GetNow()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch, read separately from GetNow.
        /// </summary>
        public long UnixTimeMilliseconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
