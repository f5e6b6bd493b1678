/*
 * No-op duration scope returned when metrics are off; every call does nothing.
 */
namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class OffDurationLogScope : IDurationLogScope
   {
      public void Dispose()
      {
      }

      public void AddPayloadParam<T>(string name, T value)
      {
      }
   }
}
