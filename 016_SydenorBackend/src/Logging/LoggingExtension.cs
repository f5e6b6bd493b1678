/*
 * Attaches fixed-name properties to NLog LogEventBuilder instances: duration in nanoseconds, start
 * and finish thread ids, a metric series, and serialized HTTP request data. Each With method
 * returns the same builder so calls can be chained. It also maps DiagnosticsLevelType to NLog
 * levels and converts a TimeSpan to nanoseconds.
 */
using NLog;
using NLog.Config;
using NLog.Filters;
using NLog.Targets;
using Sydenor.Backend.Logging.Datadog;
using Sydenor.Backend.Logging.Datadog.V2.Model;
using Sydenor.Backend.Logging.Metrics.Common;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace Sydenor.Backend.Logging
{
    public static class LoggingExtension
    {
        public static LogEventBuilder WithDuration(this LogEventBuilder builder, TimeSpan duration)
        {
            // Duration is stored as whole nanoseconds, so 1.5 ms becomes 1500000.
            builder.Property("sydenor_duration", duration.TotalNanoseconds()); 
            return builder;
        }

        public static LogEventBuilder WithThreadId(this LogEventBuilder builder, int threadId)
        {
            builder.Property("ThreadId", threadId);
            return builder;
        }

        public static LogEventBuilder WithFinishedThreadId(this LogEventBuilder builder, int threadId)
        {
            builder.Property("finished_thread_id", threadId);
            return builder;
        }

        public static LogEventBuilder WithMetric(this LogEventBuilder builder, MetricsSeriesData metric)
        {
            builder.Property("sydenor_metric", metric);
            return builder;
        }

        public static long? TotalNanoseconds(this TimeSpan value)
        {
            // Milliseconds times 1e6 gives nanoseconds; the cast drops any fraction, and the
            // result is never null.
            return (long)(value.TotalMilliseconds * 1e6);
        }

        public static LogEventBuilder WithHttp(this LogEventBuilder builder, HttpResponseMessage response)
        {
            // Any exception while reading the response or serializing, such as a null
            // RequestMessage, is swallowed, and the builder is returned without the sydenor_http
            // property.
            try
            {
                builder.Property("sydenor_http", JsonUtils.ToJSON(new HttpData
                {
                    Method = response.RequestMessage.Method.Method,
                    Url = response.RequestMessage.RequestUri.AbsoluteUri,
                    StatusCode = (int)response.StatusCode,
                    Version = response.Version.ToString(),
                    Detail = response.RequestMessage.RequestUri.ToDetailedData()
                }));
            }
            catch
            {
                // ignore
            }

            return builder;
        }

        public static LogLevel ToLogLevel(this DiagnosticsLevelType level)
        {
            // Metrics maps to Info, the same as Info. None and any unlisted value turn logging
            // off.
            return level switch
            {
                DiagnosticsLevelType.None => LogLevel.Off,
                DiagnosticsLevelType.Warn => LogLevel.Warn,
                DiagnosticsLevelType.Info => LogLevel.Info,
                DiagnosticsLevelType.Metrics => LogLevel.Info,
                DiagnosticsLevelType.Debug => LogLevel.Debug,
                _ => LogLevel.Off,
            };
        }

        private static HttpDetailData ToDetailedData(this Uri uri)
        {
            // A null Uri yields null detail data instead of throwing.
            if (uri == null)
                return null;

            return new HttpDetailData
            {
                Host = uri.Host,
                Path = uri.AbsolutePath,
                Port = uri.Port,
                Schema = uri.Scheme,
                QueryString = uri.Query
            };
        }
    }
}
