/*
 * Turns a metric into an info-level log event so it travels through the logging pipeline. A null
 * metric is dropped.
 */
using NLog;
using PeldaRia.Logging;
using System;
using Sydenor.Backend.Logging.Datadog.V2.Model;

namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class LogMetricSender : IMetricSender
   {
      private static readonly ILogger Log = SydenorLogger.GetLogger();

      public void SendMetric(MetricsSeriesData metric)
      {
         if (metric == null)
         {
            return;
         }

         var logEvent = Log.ForInfoEvent();
         logEvent = logEvent.WithMetric(metric);
         // nameof yields Name, so the template has the placeholders {Name} and {Time}, with Time
         // given in local-clock ticks.
         logEvent = logEvent.Message($"Metric: {{{nameof(metric.Name)}}} was logged at time: {{Time}}", metric.Name, DateTime.Now.Ticks);
         logEvent.Log();
      }
   }
}
