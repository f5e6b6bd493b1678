/*
 * Models HTTP request data for a log entry, with JsonPropertyName giving each property its
 * attribute name. HttpData holds the request line, status and client fields, and HttpDetailData
 * holds the URL parts. StatusCode is a plain int, so an unset value serializes as 0. Port is
 * nullable and can be left out when nulls are skipped.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Logging.Datadog.V2.Model
{ // https://app.datadoghq.eu/logs/pipeline/standard https://docs.datadoghq.com/logs/log_configuration/attributes_naming_convention/#http-related-attributes

   public class HttpData
   {
      [JsonPropertyName("url")]
      public string Url { get; set; }

      [JsonPropertyName("url_details")]
      public HttpDetailData Detail { get; set; }

      [JsonPropertyName("status_code")]
      public int StatusCode { get; set; }

      [JsonPropertyName("method")]
      public string Method { get; set; }

      [JsonPropertyName("referer")]
      public string Referer { get; set; }

      [JsonPropertyName("request_id")]
      public string RequestId { get; set; }

      [JsonPropertyName("useragent")]
      public string UserAgent { get; set; }

      [JsonPropertyName("version")]
      public string Version { get; set; }
   }

   public class HttpDetailData
   {
      [JsonPropertyName("host")]
      public string Host { get; set; }

      [JsonPropertyName("port")]
      public int? Port { get; set; }

      [JsonPropertyName("path")]
      public string Path { get; set; }

      [JsonPropertyName("queryString")]
      public string QueryString { get; set; }

      [JsonPropertyName("schema")]
      public string Schema { get; set; }
   }
}
