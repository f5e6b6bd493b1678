/*
 * No-op interval scope used when metrics are off; intervals and payload values are discarded.
 */
namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class OffIntervalDurationLogScope : IIntervalDurationLogScope
   {
      public void Dispose()
      {
      }

      public void AddPayloadParam<T>(string name, T value)
      {
      }

      public void AddInterval(string name)
      {
      }
   }
}
