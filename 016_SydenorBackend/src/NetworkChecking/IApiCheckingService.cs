/*
 * Checks a service URI within a timeout and returns the outcome of the attempt as a result.
 */
using Sydenor.Backend.NetworkChecking.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.NetworkChecking
{
    public interface IApiCheckingService
    {
        Task<CheckAttemptResult> CheckAsync(Uri serviceUri, TimeSpan timeout, CancellationToken token = default);
    }
}
