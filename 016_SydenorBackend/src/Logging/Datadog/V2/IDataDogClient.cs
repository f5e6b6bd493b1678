/*
 * Sends batches of log events, each already a string, and arrays of metric series, asynchronously;
 * it is disposable, so its owner must dispose it.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Logging.Datadog.V2.Model;

namespace Sydenor.Backend.Logging.Datadog.V2
{
    public interface IDataDogClient : IDisposable
    {
        Task WriteLogAsync(IReadOnlyCollection<string> events);
        
        Task SendMetricsAsync(MetricsSeriesData[] data);
    }
}
