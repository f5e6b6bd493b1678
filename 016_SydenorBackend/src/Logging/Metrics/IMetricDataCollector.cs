/*
 * Collects numeric samples with Append, then Update and Send; it is disposable.
 */
using System;

namespace Sydenor.Backend.Logging.Metrics
{
    public interface IMetricDataCollector : IDisposable
    {
        void Append(double value);
        void Update();
        void Send();
    }
}
