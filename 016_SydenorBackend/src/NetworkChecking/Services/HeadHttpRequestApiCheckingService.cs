/*
 * Probes a service URL with an HTTP HEAD request queued on the network-checking queue and times
 * the round trip. It never throws: a TimeoutException yields Timeout, and any other exception,
 * including cancellation, yields Fail. Every path records the elapsed milliseconds, and the timing
 * includes any time the request waits in the request manager's queue.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Sydenor.Backend.NetworkChecking.Model;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.NetworkChecking.Services
{
    [UsedImplicitly]
    public class HeadHttpRequestApiCheckingService : IApiCheckingService
    {
        private readonly IHttpRequestManager httpRequestManager;

        public HeadHttpRequestApiCheckingService()
        {
            httpRequestManager = Caliburn.Micro.IoC.Get<IHttpRequestManager>();
        }
        
        public async Task<CheckAttemptResult> CheckAsync(Uri serviceUri, TimeSpan timeout, CancellationToken token = default)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Head, serviceUri))
                {
                    request.SetTimeout(timeout);
                    
                    // ResponseHeadersRead completes the operation once headers arrive, without
                    // waiting for a body.
                    var op = new HttpRequestOperation(request, HttpCompletionOption.ResponseHeadersRead, token);

                    using (var response = await httpRequestManager.AddOperation(op, QueueId.NetworkChecking))
                    {
                        sw.Stop();

                        return new CheckAttemptResult
                        {
                            Status = ConvertStatus(response.StatusCode),
                            RoundtripTime = sw.ElapsedMilliseconds,
                        };
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();

                return new CheckAttemptResult
                {
                    Status = CheckAttemptResultType.Timeout,
                    RoundtripTime = sw.ElapsedMilliseconds,
                };
            }
            catch (Exception)
            {
                sw.Stop();

                return new CheckAttemptResult
                {
                    Status = CheckAttemptResultType.Fail,
                    RoundtripTime = sw.ElapsedMilliseconds,
                };
            }
        }

        /// <summary>
        /// Any response below 500 means the server answered, so a 404 counts as Success and a 503
        /// counts as Fail.
        /// </summary>
        private static CheckAttemptResultType ConvertStatus(HttpStatusCode responseStatusCode)
        {
            if ((int) responseStatusCode < 500)
            {
                return CheckAttemptResultType.Success;
            }

            return CheckAttemptResultType.Fail;
        }
    }
}
