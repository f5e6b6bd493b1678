/*
 * Runs requestCount requests to one server one after another and collects the answers that arrive.
 * It hands them to the processor, whose result in seconds becomes the TimeSpan offset, and returns
 * the answers alongside that offset.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MPCommon.TimeSync
{
    /// <summary>
    /// Asks one NTP server several times and reduces the answers to one offset. Failed requests are
    /// skipped; it throws only when no request was answered.
    /// </summary>
    public class TimeSynchronizer : ITimeSynchronizer
    {
        private readonly ITimeSyncClient client;
        private readonly ITimeSyncDataProcessor processor;
        private readonly string ntpServer;
        private readonly int requestCount;

        public TimeSynchronizer(ITimeSyncClient client, ITimeSyncDataProcessor processor, string ntpServer, int requestCount)
        {
            this.client = client;
            this.processor = processor;
            this.ntpServer = ntpServer;
            this.requestCount = requestCount;
        }

        public async Task<TimeSyncResponse> SynchronizeAsync(CancellationToken ct = default)
        {
            var packets = new List<TimeSyncResponseDetail>();
            Exception lastError = null;
            for (var i = 0; i < requestCount; i++)
            {
                // Cancellation is checked only between requests; a request already in flight runs
                // to its end.
                ct.ThrowIfCancellationRequested();
                try
                {
                    packets.Add(await client.GetNetworkTimeAsync(ntpServer));
                }
                catch (Exception e)
                {
                    // Only the last failure is kept; it becomes the inner exception if no request
                    // succeeds.
                    lastError = e;
                }
            }

            // Also reached when requestCount is zero or less, and then there is no inner
            // exception.
            if (packets.Count == 0)
                throw new InvalidOperationException($"No answer from time server {ntpServer}.", lastError);

            return new TimeSyncResponse(TimeSpan.FromSeconds(processor.Process(packets)), packets);
        }
    }
}
