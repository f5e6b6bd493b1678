using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// Delivers events to an analytics service. A published event goes back to the event pool.
    /// </summary>
    public interface IAnalyticEventPublisher : IDisposable
    {
        Task<bool> PublishAsync(AnalyticEvent ae);

        Task<bool> PublishAllAsync(IEnumerable<AnalyticEvent> events);
    }
}
