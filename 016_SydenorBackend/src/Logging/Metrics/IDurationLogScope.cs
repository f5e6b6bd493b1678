/*
 * Disposable scopes that carry payload values for a duration metric. The HTTP scope adds queue,
 * response and exception details, and the interval scope adds named intervals.
 */
using System;
using System.Net.Http;

namespace Sydenor.Backend.Logging.Metrics
{
    public interface IDurationLogScope : IDisposable
    {
        void AddPayloadParam<T>(string name, T value);
    }

    public interface IHttpDurationLogScope : IDurationLogScope
    {
        void WithRequestQueueFinished(string queueName);
        void WithResponse(HttpResponseMessage responseMessage);
        void WithException(Exception ex);
    }

    public interface IIntervalDurationLogScope : IDurationLogScope
    {
        void AddInterval(string name);
    }
}
