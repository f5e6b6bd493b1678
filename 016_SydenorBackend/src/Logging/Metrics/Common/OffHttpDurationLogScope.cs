/*
 * No-op HTTP duration scope that MetricManager returns when metrics are off, so callers can report
 * the queue, response and exception without checking the level.
 */
namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class OffHttpDurationLogScope : IHttpDurationLogScope
   {
      public void Dispose()
      {
      }

      public void AddPayloadParam<T>(string name, T value)
      {
      }

      public void WithRequestQueueFinished(string queueName)
      {
      }

      public void WithResponse(System.Net.Http.HttpResponseMessage responseMessage)
      {
      }

      public void WithException(System.Exception ex)
      {
      }
   }
}
