/*
 * Posts logs and metric series to Datadog over HTTP. The constructor derives the log intake
 * address and the metrics address from one host domain. Every request is a POST that carries the
 * API key header, a JSON Accept header and a gzip-compressed JSON body. Logs are sent as a JSON
 * array of already rendered strings, and metrics as a serialized MetricsData wrapper. Any response
 * other than 200 or 202 becomes an exception that includes the response body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Sydenor.Backend.Logging.Datadog.V2.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Logging.Datadog.V2 {
   public class HttpDataDogClient : IDataDogClient
   {
      private const string ApiKeyHeader = "DD-API-KEY";
      private const string SendMetricsPath = "api/v2/series";
      private const string BaseUrlTemplate = "https://api.{0}";
      private const string PostLogEndpointTemplate = "https://http-intake.logs.{0}/api/v2/logs";
      private const string JsonContentType = "application/json";
      private const string GzipContentEncoding = "gzip";
      
      /// <summary>
      /// Skips null properties and indents output. Only metric serialization uses it, because log
      /// items arrive already rendered.
      /// </summary>
      private readonly JsonSerializerOptions jsonSerializerOptions;
      private readonly HttpClient httpClient;
      private readonly string apiKey;
      /// <summary>
      /// Guards Dispose so the HttpClient is disposed at most once.
      /// </summary>
      private bool isDisposed;
      private readonly Uri sendMetricUri;
      private readonly Uri baseLogUri;

      public HttpDataDogClient(
         string apiKey,
         string host,
         HttpClient httpClient = null
         )
      {
         // Both checks throw ArgumentNullException, including for empty or whitespace values.
         if (string.IsNullOrWhiteSpace(apiKey))
         {
            throw new ArgumentNullException(nameof(apiKey));
         }

         if (string.IsNullOrWhiteSpace(host))
         {
            throw new ArgumentNullException(nameof(host));
         }
         
         // An HttpClient passed in is used as it is and is still disposed by Dispose.
         this.httpClient = httpClient ?? new HttpClient();
         this.baseLogUri = new Uri(string.Format(PostLogEndpointTemplate, host));
         // UriBuilder replaces the path, so the metrics address is the api. prefix plus the host,
         // with path api/v2/series. The log address comes from its own template.
         this.sendMetricUri = new UriBuilder(string.Format(BaseUrlTemplate, host)) { Path = SendMetricsPath }.Uri;
         this.apiKey = apiKey;
         jsonSerializerOptions = JsonUtils.MakeCopy(options =>
         {
            options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            options.WriteIndented = true;
         });
      }

      public void Dispose()
      {
         if (isDisposed)
         {
            return;
         }

         this.httpClient.Dispose();
         this.isDisposed = true;
      }
      
      /// <summary>
      /// Throws from ResponseHandler when the batch is rejected. The request and response are
      /// disposed either way.
      /// </summary>
      public async Task WriteLogAsync(IReadOnlyCollection<string> events)
      {
         using var request = this.CreateNewLogRequest(events);
         using var response = await this.httpClient.SendAsync(request).ConfigureAwait(false);
         await ResponseHandler(response, nameof(WriteLogAsync));
      }

      public async Task SendMetricsAsync(MetricsSeriesData[] data)
      {
         using var request = CreateNewPostRequest(this.sendMetricUri);
         // Serialized with the null-skipping options, so unset series fields are left out of the
         // body.
         var json = new MetricsData{Series = data}.ToJSON(jsonSerializerOptions);

         using var response = await this.httpClient.SendAsync(AppendGzipJsonContent(request, json));
         await ResponseHandler(response, nameof(SendMetricsAsync));
      }

      private HttpRequestMessage CreateNewLogRequest(IReadOnlyCollection<string> items)
      {
         // Items are joined with commas inside brackets without re-encoding, so each one must
         // already be a complete JSON value. An empty collection gives [].
         return AppendGzipJsonContent(this.CreateNewPostRequest(this.baseLogUri),
            "[" + string.Join(",", items) + "]");
      }
      
      private HttpRequestMessage CreateNewPostRequest(Uri uri)
      {
         var request = new HttpRequestMessage(HttpMethod.Post, uri);
         request.Headers.Add(ApiKeyHeader, this.apiKey);
         request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(JsonContentType));
         return request;
      }

      private static HttpRequestMessage AppendGzipJsonContent(HttpRequestMessage request, string json)
      {
         // The gzip stream is closed before ToArray so that its final block and footer are flushed
         // into compressedStream. ToArray still works after GZipStream has closed the
         // MemoryStream.
         using (var compressedStream = new MemoryStream())
         {
            using (var jsonMemoryStream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            using (var gzipStream = new GZipStream(compressedStream, CompressionMode.Compress))
            {
               jsonMemoryStream.CopyTo(gzipStream);
            }

            request.Content = new ByteArrayContent(compressedStream.ToArray());
         }

         // The gzip Content-Encoding tells the server to decompress the body before parsing it as
         // JSON.
         request.Content.Headers.ContentEncoding.Add(GzipContentEncoding);
         request.Content.Headers.ContentType = 
            new System.Net.Http.Headers.MediaTypeHeaderValue(JsonContentType);

         return request;
      }

      private static async Task ResponseHandler(HttpResponseMessage response, string operation)
      {
         // Only 200 and 202 count as success. Any other status, including other 2xx codes, reads
         // the body for the error text and throws.
         if (response.StatusCode != System.Net.HttpStatusCode.OK &&
             response.StatusCode != System.Net.HttpStatusCode.Accepted)
         {
            var message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            throw new Exception($"Datadog operation {operation} failed: [status: {response.StatusCode}, message: {message}]");
         }
      }
   }
}
