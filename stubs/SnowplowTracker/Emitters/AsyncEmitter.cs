// Stand-in for SnowplowTracker.Emitters.AsyncEmitter (the Snowplow tracker, not served on NuGet):
// keeps events in its store and posts them in the background, in batches of at most sendLimit
// events and byteLimitPost bytes, to the collector's tracker protocol endpoint
// (/com.snowplowanalytics.snowplow/tp2) as one payload_data JSON body each. Events the collector
// takes (2xx) leave the store; on a failure they stay and are tried again later. An endpoint with
// a scheme ("http://127.0.0.1:9090") is used as it is, one without gets the protocol's scheme.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SnowplowTracker.Enums;
using SnowplowTracker.Payloads;
using SnowplowTracker.Storage;
using HttpMethod = SnowplowTracker.Enums.HttpMethod;

namespace SnowplowTracker.Emitters
{
    /// <summary>
    /// Add stores an event and releases the added semaphore, which wakes the loop that Start runs
    /// on the thread pool. The loop also wakes every five seconds while idle, and after a failed
    /// send it waits thirty seconds before the next try. sendLock lets only one of the loop and
    /// FlushAsync send at a time, so they never post the same stored events together. Stop cancels
    /// the loop and waits up to five seconds for it to end. The method and byteLimitGet arguments
    /// are ignored, so this stub always sends with POST, unlike the tracker's emitter, which can
    /// also send events with GET.
    /// </summary>
    public class AsyncEmitter : IEmitter
    {
        private const string PostPath = "/com.snowplowanalytics.snowplow/tp2";
        private const string PayloadDataSchema = "iglu:com.snowplowanalytics.snowplow/payload_data/jsonschema/1-0-4";
        private static readonly TimeSpan IdleWait = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan RetryWait = TimeSpan.FromSeconds(30);

        private readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim added = new SemaphoreSlim(0);
        private readonly IStore store;
        private readonly int sendLimit;
        private readonly long byteLimitPost;
        private CancellationTokenSource running;
        private Task loop;

        public AsyncEmitter(string endpoint, HttpProtocol protocol, HttpMethod method, int sendLimit, long byteLimitGet,
            long byteLimitPost, IStore store)
        {
            if (string.IsNullOrEmpty(endpoint))
                throw new ArgumentException("The collector endpoint is missing", nameof(endpoint));

            var baseUri = endpoint.Contains("://")
                ? endpoint
                : (protocol == HttpProtocol.HTTPS ? "https://" : "http://") + endpoint;
            CollectorUri = new Uri(baseUri.TrimEnd('/') + PostPath);
            this.sendLimit = sendLimit;
            this.byteLimitPost = byteLimitPost;
            this.store = store ?? throw new ArgumentNullException(nameof(store));
        }

        public Uri CollectorUri { get; }

        public void Start()
        {
            if (running != null)
                return;

            running = new CancellationTokenSource();
            var token = running.Token;
            loop = Task.Run(() => RunAsync(token));
        }

        public void Stop()
        {
            if (running == null)
                return;

            running.Cancel();
            try
            {
                loop.Wait(TimeSpan.FromSeconds(5));
            }
            catch (AggregateException)
            {
            }

            running = null;
            loop = null;
        }

        public void Add(Dictionary<string, string> payload)
        {
            store.AddEvent(PayloadJson.Serialize(payload));
            added.Release();
        }

        public async Task FlushAsync()
        {
            await SendStoredAsync(CancellationToken.None).ConfigureAwait(false);
        }

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await added.WaitAsync(IdleWait, token).ConfigureAwait(false);
                    if (!await SendStoredAsync(token).ConfigureAwait(false))
                        await Task.Delay(RetryWait, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        // False when the collector could not be reached or refused a batch.
        private async Task<bool> SendStoredAsync(CancellationToken token)
        {
            await sendLock.WaitAsync(token).ConfigureAwait(false);
            try
            {
                while (store.Count > 0)
                {
                    var events = store.GetEvents(sendLimit);
                    foreach (var batch in Batches(events))
                    {
                        if (!await PostAsync(batch, token).ConfigureAwait(false))
                            return false;
                        store.DeleteEvents(batch.Select(e => e.Key));
                    }
                }

                return true;
            }
            finally
            {
                sendLock.Release();
            }
        }

        // Splits the events so no body passes byteLimitPost; an event larger than that goes alone.
        private IEnumerable<List<KeyValuePair<long, string>>> Batches(List<KeyValuePair<long, string>> events)
        {
            var batch = new List<KeyValuePair<long, string>>();
            long size = 0;
            foreach (var e in events)
            {
                var eventSize = Encoding.UTF8.GetByteCount(e.Value) + 1;
                if (batch.Count > 0 && size + eventSize > byteLimitPost)
                {
                    yield return batch;
                    batch = new List<KeyValuePair<long, string>>();
                    size = 0;
                }

                batch.Add(e);
                size += eventSize;
            }

            if (batch.Count > 0)
                yield return batch;
        }

        private async Task<bool> PostAsync(List<KeyValuePair<long, string>> batch, CancellationToken token)
        {
            // The send time (stm) is stamped into each event as the body is made.
            var sentAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            var data = batch.Select(e =>
            {
                var payload = JsonSerializer.Deserialize<Dictionary<string, string>>(e.Value);
                payload["stm"] = sentAt;
                return payload;
            }).ToList();
            var body = new SelfDescribingJson(PayloadDataSchema, data).ToString();
            try
            {
                using var content = new StringContent(body, Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync(CollectorUri, content, token).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                    return true;

                Log.Warn($"Collector refused {batch.Count} events: {(int)response.StatusCode}");
                return false;
            }
            catch (HttpRequestException e)
            {
                Log.Warn("Collector not reached: " + e.Message);
                return false;
            }
            catch (TaskCanceledException) when (!token.IsCancellationRequested)
            {
                Log.Warn("Collector did not answer in time");
                return false;
            }
        }
    }
}
