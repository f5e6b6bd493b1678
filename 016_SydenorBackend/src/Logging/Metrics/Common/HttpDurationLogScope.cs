/*
 * Times an HTTP call in two stages and records them on the log event. WithRequestQueueFinished
 * marks the elapsed time and the queue name. WithResponse or WithException then attaches the
 * outcome and ends the scope through Dispose.
 */
using System;
using System.Net.Http;
using NLog;

namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class HttpDurationLogScope : DurationLogScope, IHttpDurationLogScope
   {
      private const string QueueDuration = "QueueDuration";
      private const string RequestDuration = "RequestDuration";
      private const string QueueId = "QueueId";
      private TimeSpan? atQueue;
      private string queue;
      private TimeSpan? responseTime;

      public HttpDurationLogScope(LogEventBuilder leb, string memberName = "") : base(leb, memberName)
      {
      }

      public void WithRequestQueueFinished(string queueName)
      {
         atQueue = FromStart();
         queue = queueName;
      }

      public void WithResponse(HttpResponseMessage responseMessage)
      {
         // Request time counts from the queue mark: if FromStart gives 30 ms and then 130 ms,
         // responseTime is 100 ms. Without a queue mark, atQueue is null and so is the result.
         responseTime = FromStart() - atQueue;
         LogEventBuilder.WithHttp(responseMessage);
         Dispose();
      }

      public void WithException(Exception ex)
      {
         LogEventBuilder.Exception(ex);
         Dispose();
      }

      protected override void OnFinish()
      {
         // Unset values are written as null properties.
         LogEventBuilder
            .Property(QueueDuration, atQueue?.TotalNanoseconds())
            .Property(RequestDuration, responseTime?.TotalNanoseconds())
            .Property(QueueId, queue);
      }
   }
}
