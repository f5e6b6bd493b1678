using MPCommon.TimeSync.Sntp;

namespace MPCommon.TimeSync
{
    public static class TimeSynchronizerFactory
    {
        private const int RequestCount = 4;

        /// <summary>
        /// The NTP server asked by the default synchronizer ("host" or "host:port"). It points at
        /// this machine until the app sets its time server here.
        /// </summary>
        public static string NtpServer { get; set; } = "127.0.0.1";

        public static ITimeSynchronizer CreateDefault() =>
            new TimeSynchronizer(new SntpClient(), new TimeSyncDataProcessor(), NtpServer, RequestCount);
    }
}
