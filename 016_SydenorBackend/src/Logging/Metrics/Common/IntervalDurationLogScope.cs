/*
 * Records named checkpoints inside a timed scope. When the scope finishes, each checkpoint is
 * written to the log event as a property, after the base class adds its own data.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class IntervalDurationLogScope : DurationLogScope, IIntervalDurationLogScope
   {
      private readonly Dictionary<string,TimeSpan> intervals;

      public IntervalDurationLogScope(LogEventBuilder leb, string memberName = "") : base(leb, memberName)
      {
         intervals = new Dictionary<string, TimeSpan>();
      }

      public void AddInterval(string name)
      {
         var interval = FromStart();
         // TryAdd keeps the first time recorded for a name; later calls with the same name are
         // ignored.
         intervals.TryAdd(name, interval);
      }

      protected override void OnFinish()
      {
         base.OnFinish();

         foreach (var interval in intervals)
         {
            LogEventBuilder
               .Property(interval.Key, interval.Value.TotalNanoseconds());
         }
      }
   }
}
