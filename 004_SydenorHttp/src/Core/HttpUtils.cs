/*
 * Static helpers for building query strings and endpoint URIs, adding Accept headers, and logging
 * an outgoing request as raw text. LogAsRawString calls BuildRawString, which writes a start line,
 * then the request headers, then the content headers, then a blank line and the body.
 * AppendHeaders masks the values of headers in the sensitive set, and ReadBodyForLog cuts long
 * bodies to a fixed length. Any failure while logging is caught and written as a warning instead
 * of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Core
{
    public static class HttpUtils
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Header names whose values must never be written to logs.
        /// </summary>
        private static readonly HashSet<string> SensitiveHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Authorization",
            "Proxy-Authorization",
            "Cookie",
            "Set-Cookie",
        };

        /// <summary>
        /// Written in place of a sensitive header's values; a header with several values still
        /// gives only one masked line.
        /// </summary>
        private const string RedactedHeaderValue = "***";

        /// <summary>
        /// Caps how much of the request body is written to the log; longer bodies are truncated.
        /// </summary>
        internal const int MaxLoggedBodyLength = 8192;

        public static string ToQueryString(NameValueCollection nvc)
        {
            // Values are URL-encoded but keys are not, and a null value produces "key=". A key
            // with several values yields them comma-joined by NameValueCollection before encoding,
            // so {a: "x y"} gives "a=x+y".
            return string.Join("&", nvc.AllKeys.Select(a => a + "=" + UrlEncode(nvc[a])));
        }

        public static string ToQueryString(IDictionary<string, string> dict)
        {
            // Same format as the NameValueCollection overload, in the dictionary's enumeration
            // order; an empty dictionary gives an empty string.
            return string.Join("&", dict.Select(a => a.Key + "=" + UrlEncode(a.Value)));
        }

        public static string UrlEncode(string str)
        {
            // Null input returns null.
            if (str is null)
            {
                return null;
            }

            return WebUtility.UrlEncode(str);
        }

        public static void AddRequestMessageHeaderAccept(HttpRequestMessage request, string mediaType)
        {
            // Adds to any Accept values already present rather than replacing them.
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(mediaType));
        }

        public static void AddRequestMessageHeaderAcceptJson(this HttpRequestMessage request)
        {
            AddRequestMessageHeaderAccept(request, "application/json");
        }

        public static Uri CreateEndpointUri(Uri root, string endpointPath)
        {
            var builder = new UriBuilder(root);

            if (!string.IsNullOrEmpty(endpointPath))
            {
                builder.Path = endpointPath;
            }

            return builder.Uri;
        }

        public static async Task LogAsRawString(this HttpRequestMessage request)
        {
            // A null request is skipped without logging anything.
            if (request is null)
            {
                return;
            }

            // Failures while building or writing the text are downgraded to a warning, so the
            // caller does not see them.
            try
            {
                var rawRequest = await BuildRawString(request).ConfigureAwait(false);
                Log.Info(rawRequest);
            }
            catch (Exception e)
            {
                Log.Warn(e, "HTTP request could not be logged.");
            }
        }

        internal static async Task<string> BuildRawString(HttpRequestMessage request)
        {
            var sb = new StringBuilder();

            var startString = $"Method: {request.Method}, Uri: {request.RequestUri}, Version: {request.Version}";
            sb.AppendLine(startString);

            AppendHeaders(sb, request.Headers);

            // Content headers such as Content-Type belong to the content object, not to
            // request.Headers, so they are written in a separate step; requests without content
            // skip it.
            if (request.Content?.Headers != null)
            {
                AppendHeaders(sb, request.Content.Headers);
            }

            // A blank line separates the headers from the body, as in raw HTTP.
            sb.AppendLine();

            var body = await ReadBodyForLog(request.Content).ConfigureAwait(false);
            // A null or whitespace-only body adds nothing after the blank line.
            if (!string.IsNullOrWhiteSpace(body))
            {
                sb.AppendLine(body);
            }

            return sb.ToString();
        }

        private static void AppendHeaders(StringBuilder sb, HttpHeaders headers)
        {
            foreach (var header in headers)
            {
                if (SensitiveHeaders.Contains(header.Key))
                {
                    sb.AppendLine($"{header.Key}: {RedactedHeaderValue}");
                    continue;
                }

                // Each value of a header with several values gets its own line.
                foreach (var value in header.Value)
                {
                    var startString = $"{header.Key}: {value}";
                    sb.AppendLine(startString);
                }
            }
        }

        private static async Task<string> ReadBodyForLog(HttpContent content)
        {
            if (content is null)
            {
                return null;
            }

            try
            {
                // The whole body is read into memory first; the length limit applies only to the
                // logged text.
                var body = await content.ReadAsStringAsync().ConfigureAwait(false);

                // For example, a 10000-character body keeps its first 8192 characters, followed by
                // a note giving 10000 as the total.
                if (body != null && body.Length > MaxLoggedBodyLength)
                {
                    return body.Substring(0, MaxLoggedBodyLength)
                        + $"{Environment.NewLine}... [truncated, {body.Length} characters total]";
                }

                return body;
            }
            catch (Exception e)
            {
                // A read failure is reported inside the log text instead of being thrown.
                return $"[body not available: {e.Message}]";
            }
        }
    }
}
