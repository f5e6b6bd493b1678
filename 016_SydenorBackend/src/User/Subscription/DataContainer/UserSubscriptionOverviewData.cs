/*
 * A mutable container for the mapped subscription overview, plus the clock reading taken at
 * download time.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.User.Subscription.DataContainer
{
    public class UserSubscriptionOverviewData
    {
        #region Properties

        public bool HasAvailableSubscription { get; set; }

        public bool IsTrial { get; set; }

        public bool IsPaused { get; set; }

        public int ExpiresInSeconds { get; set; }

        public bool IsYearly { get; set; }

        /// <summary>
        /// System.Text.Json skips the stamp, so a serialized and restored copy carries
        /// TimeSpan.Zero.
        /// </summary>
        [JsonIgnore]
        public TimeSpan DownloadTimestamp { get; set; }

        #endregion
    }
}
