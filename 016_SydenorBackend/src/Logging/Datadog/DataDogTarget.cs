/*
 * Sends NLog events to Datadog through an asynchronous NLog target registered under the name
 * datadog. InitializeTarget builds an HttpDataDogClient from ApiKey and Host. Each batch is then
 * split: ordinary events are rendered through Layout and posted as logs, while events carrying a
 * sydenor_metric property are sent as metric series instead. CreateDefaultLayout supplies a JSON
 * layout that maps message, level, user, tags, timing, HTTP and error data onto named attributes.
 * Closing the target disposes the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using Sydenor.Backend.Logging.Datadog.V2;
using Sydenor.Backend.Logging.Datadog.V2.Model;
using UnityEngine;

namespace Sydenor.Backend.Logging.Datadog
{
   [Target("datadog")]
   public class DataDogTarget : AsyncTaskTarget
   {
      /// <summary>
      /// NLog layout template filled in by string.Format, where the doubled braces become single
      /// ones. The inner layout renders only when the level is Error or above or the event has an
      /// exception; otherwise the value is empty.
      /// </summary>
      private const string ErrorCondition= "${{when:when=(level>=LogLevel.Error or length('${{exception:format=tostring}}')>0):inner={0} }}";
      
      /// <summary>
      /// Set only in InitializeTarget; every write uses it, and it is disposed with the target.
      /// </summary>
      private IDataDogClient client;

      /// <summary>
      /// Site domain from which the client builds both the log intake address and the metrics API
      /// address.
      /// </summary>
      [RequiredParameter]
      public string Host { get; set; } = "datadoghq.eu";
      
      public DataDogTarget()
      {
         Name = "datadog";
      }
      
      /// <summary>
      /// Sent as the DD-API-KEY header. The client constructor throws if it is null or whitespace,
      /// so initialization fails without it.
      /// </summary>
      [RequiredParameter]
      public string ApiKey { get; set; }

      protected override void InitializeTarget()
      {
         base.InitializeTarget();
         // Built here rather than in the constructor so that Host and ApiKey values set from NLog
         // configuration are already in place.
         client = new HttpDataDogClient(ApiKey, Host);
      }

      protected override System.Threading.Tasks.Task WriteAsyncTask(LogEventInfo logEvent,
         System.Threading.CancellationToken cancellationToken)
      {
         // Wraps the single event in a list so it goes through the same batch path as grouped
         // writes.
         return WriteAsyncTask(new List<LogEventInfo> { logEvent }, cancellationToken);
      }

      protected override async System.Threading.Tasks.Task WriteAsyncTask(IList<LogEventInfo> logEvents,
         System.Threading.CancellationToken cancellationToken)
      {
         // An empty batch returns before any HTTP request is made.
         if (!logEvents.Any())
         {
            return;
         }

         // Events carrying the sydenor_metric property are kept out of the log batch and sent
         // only as metrics.
         var itemsToSend = logEvents
            .Where(e => !e.HasProperties || !e.Properties.ContainsKey("sydenor_metric"))
            .Select(e => RenderLogEvent(this.Layout, e))
            .Where(m => m != null)
            .ToArray();

         // Called even when every event in the batch was a metric, in which case an empty JSON
         // array is posted. The task starts here so it runs alongside the metrics request.
         var logTask = client.WriteLogAsync(itemsToSend);
         
         // The sydenor_metric value must be a MetricsSeriesData; any other type makes the cast
         // throw and fails the whole batch.
         var resources2Send = logEvents
            .Where(e => e.HasProperties)
            .Where(e => e.Properties.ContainsKey("sydenor_metric"))
            .Select(e => (MetricsSeriesData)e.Properties["sydenor_metric"])
            .ToArray();
         
         if (resources2Send.Length > 0)
         {
            var metricTask = client.SendMetricsAsync(resources2Send);
            // WhenAll waits for both requests and rethrows if either of them fails.
            await System.Threading.Tasks.Task.WhenAll(logTask, metricTask).ConfigureAwait(false);
         }
         else
         {
            await logTask.ConfigureAwait(false);
         }
      }

      protected override void Dispose(bool disposing)
      {
         base.Dispose(disposing);
         client.Dispose();
      }

      protected override void CloseTarget()
      {
         base.CloseTarget();
         // Dispose reaches the override above, which releases the client together with its
         // HttpClient.
         Dispose();
      }

      /// <summary>
      /// Returns a new layout on each call. The hostname is read from the device name once, when
      /// the layout is built, not for each event.
      /// </summary>
      public static Layout CreateDefaultLayout()
      {
         // Attributes given false as the third argument are written unencoded, so their values
         // must already render as JSON. The error object is dropped entirely when all three of its
         // conditional fields are empty. The payload holds the remaining event properties to a
         // depth of 3, leaving out the keys that are already mapped to other attributes or sent as
         // metrics.
         return new JsonLayout
         {
            Attributes =
            {
               new JsonAttribute("date", "${date:universalTime=true:format=o}"),
               new JsonAttribute("status", "${level}"),
               new JsonAttribute("message", "${message}"),
               new JsonAttribute("service", "sydenor-ar"),
               new JsonAttribute("ddsource", "csharp"),
               new JsonAttribute("ddtags", "${gdc:item=sydenor_tags}"),
               new JsonAttribute("user", "${gdc:item=sydenor_user}", false),
               new JsonAttribute("hostname", SystemInfo.deviceName?.Trim() ?? string.Empty),
               new JsonAttribute("logger", new JsonLayout
               {
                  Attributes =
                  {
                     new JsonAttribute("version", "5.1.4"),
                     new JsonAttribute("name", "${logger}"),
                     new JsonAttribute("thread_name",
                        "${event-properties:item=ThreadId}"),
                     new JsonAttribute("finished_thread_name",
                        "${event-properties:item=finished_thread_id}"),
                     
                     new JsonAttribute("method_name",
                        "${callsite:className=false:fileName=false:includeSourcePath=false:methodName=true}")
                  }
               }, false),
               new JsonAttribute("duration", "${event-properties:item=sydenor_duration}", false),
               new JsonAttribute("http", "${event-properties:item=sydenor_http}", false),
               new JsonAttribute("error", new JsonLayout
               {
                  Attributes =
                  {
                     new JsonAttribute("kind", string.Format(ErrorCondition,"${level}")){IncludeEmptyValue = false},
                     new JsonAttribute("message", string.Format(ErrorCondition,"${exception:format=message}")){IncludeEmptyValue = false},
                     new JsonAttribute("stack", string.Format(ErrorCondition,"${exception:format=StackTrace}")){IncludeEmptyValue = false}
                  },
                  RenderEmptyObject = false
               }, false),
               new JsonAttribute("payload", new JsonLayout
               {
                  IncludeEventProperties = true,
                  RenderEmptyObject = false,
                  MaxRecursionLimit =3,
                  ExcludeProperties = new HashSet<string>{"sydenor_metric", "sydenor_duration", "sydenor_http", "sydenor_user", "sydenor_tags", "ThreadId", "finished_thread_id"}
               }, false)
            }
         };
      }
   }
}
