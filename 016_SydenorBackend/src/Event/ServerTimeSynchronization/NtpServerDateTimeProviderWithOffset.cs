using System;
using Caliburn.Micro;
using MPCommon.TimeSync;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Event.ServerTimeSynchronization
{
    /// <summary>
    /// The synchronized server time moved by a fixed number of seconds, so a debug build can run as
    /// if the server clock were ahead or behind.
    /// </summary>
    public class NtpServerDateTimeProviderWithOffset : NtpServerDateTimeProvider, IServerDateTimeProvider
    {
        private readonly TimeSpan offset;

        public NtpServerDateTimeProviderWithOffset(int offsetSeconds, IEventAggregator messenger, ITimeSynchronizer timeSynchronizer)
            : base(messenger, timeSynchronizer)
        {
            offset = TimeSpan.FromSeconds(offsetSeconds);
        }

        public new DateTime ServerTimeUtc => base.ServerTimeUtc + offset;

        public new double GetServerTimeSince(DateTime time)
        {
            return (ServerTimeUtc - time).TotalSeconds;
        }
    }
}
