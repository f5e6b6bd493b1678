/*
 * An immutable view of a subscription whose remaining time counts down against a monotonic clock.
 * The constructor copies the flags from the overview data and records the clock reading. ExpiresIn
 * then subtracts both the age passed in and the time elapsed since construction. The validity
 * properties combine the fixed flags with this live expiry, so their values can change over time.
 * Equality compares combined hash codes of availability, trial, remaining time and device
 * allowance.
 */
using System;
using Sydenor.Backend.User.Subscription.DataContainer;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.User.Subscription.Model
{
    public class UserSubscription : IEquatable<UserSubscription>
    {
        #region Private fields

        private readonly IClock monotonicClock;

        private readonly TimeSpan initialTimeOffset;
        private readonly TimeSpan initialClockTime;

        private readonly TimeSpan expiresIn;

        #endregion

        #region Properties

        public bool DeviceAllowed { get; }
        /// <summary>
        /// A remaining time of exactly zero already counts as expired.
        /// </summary>
        public bool IsExpired => ExpiresIn.TotalSeconds <= 0;
        /// <summary>
        /// Example: ExpiresInSeconds 3600 with an offset of 600 s, read 120 s after construction,
        /// gives 3600 - 600 - 120 = 2880 s.
        /// </summary>
        public TimeSpan ExpiresIn => expiresIn - initialTimeOffset - (this.monotonicClock.Now - this.initialClockTime);

        public bool IsInTrial { get; }
        public bool IsPaused { get; }

        public bool IsTrialActive => this.IsInTrial && this.IsValid;

        public bool IsValid => !this.IsExpired && !this.IsPaused && DeviceAllowed && HasAvailableSubscription;

        /// <summary>
        /// Same as IsValid, but the device allowance is ignored.
        /// </summary>
        public bool IsValidWithoutDeviceCheck => !this.IsExpired && !this.IsPaused && HasAvailableSubscription;

        public bool HasAvailableSubscription { get; }

        public bool IsYearlySubscription { get; }

        #endregion

        #region Constructors

        public UserSubscription(UserSubscriptionOverviewData dataContainer, IClock clock, TimeSpan initialOffset = default, bool isDeviceAllowed = true)
        {
            if (dataContainer == null)
                throw new ArgumentNullException(nameof(dataContainer));

            this.monotonicClock = clock ?? throw new ArgumentNullException(nameof(clock));

            // A zero or negative offset becomes zero, so a download stamp later than now can never
            // lengthen the expiry.
            this.initialTimeOffset = initialOffset.TotalSeconds > 0 ? initialOffset : TimeSpan.Zero;
            this.initialClockTime = clock.Now;

            DeviceAllowed = isDeviceAllowed;
            HasAvailableSubscription = dataContainer.HasAvailableSubscription;
            IsInTrial = dataContainer.IsTrial;
            IsPaused = dataContainer.IsPaused;
            expiresIn = TimeSpan.FromSeconds(dataContainer.ExpiresInSeconds);
            IsYearlySubscription = dataContainer.IsYearly;
        }

        #endregion

        #region Methods

        public override bool Equals(object other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The exact runtime type must match, so a derived instance never equals a base
            // instance.
            if (other.GetType() != this.GetType())
                return false;

            return Equals((UserSubscription)other);
        }

        public bool Equals(UserSubscription other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Equality rests on hash codes alone. IsPaused and IsYearlySubscription are not part
            // of the hash, so a change in only those two flags does not make instances unequal.
            return this.GetHashCode() == other.GetHashCode();
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                this.HasAvailableSubscription,
                this.IsInTrial,
                this.ExpiresIn,
                this.DeviceAllowed);
        }

        public override string ToString()
        {
            return $"UserSubscription: HasAvailableSubscription={this.HasAvailableSubscription}, IsInTrial={this.IsInTrial}, ExpiresIn={this.ExpiresIn}, DeviceAllowed={this.DeviceAllowed}, IsYearlySubscription={this.IsYearlySubscription}";
        }

        #endregion
    }
}
