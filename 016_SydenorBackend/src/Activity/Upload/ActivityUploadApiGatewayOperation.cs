/*
 * Posts one ActivityData to /activities as a multipart form and returns the activityId from the
 * JSON reply. The constructor does all the request setup. It first prunes unknown timeseries keys,
 * then serializes with nulls omitted, then gzips and base64-encodes the text into a single "file"
 * part and hands it to the base operation. ParseResponseAsync runs later, on the reply.
 */
namespace Sydenor.Backend.Activity.Upload
{
	using Model.DataContainer;
	using Http.RequestManager;
  using System.Net.Http;
	using System.Threading;
	using System;
  using System.Linq;
  using Http;
  using PeldaRia.ThirdParty.SystemTextJson;
  using global::PeldaRia.Utils;
  using System.Threading.Tasks;
  using System.Collections.Generic;
  using System.Text.Json.Serialization;
  using Backend.Utils;
  using Sydenor.Http.Operation.ContentSetup;
  using Sydenor.Http.Retry;

  /**
   * <summary>
   * The activity upload operation
   * </summary>
   */
  [Obsolete("Should be removed with removal of old activity upload. Do NOT use it for new features!")]
  public class ActivityUploadApiGatewayOperation : BaseAuthApiGatewayOperation<string>
  {

    /// <summary>
    /// This is the path passed to the base operation, together with POST.
    /// </summary>
    private const string FeatureUriPath = "/activities";

    /// <summary>
    /// Editing the timeseries changes the caller's ActivityData in place, so the caller sees the
    /// removed keys gone after construction.
    /// </summary>
    public ActivityUploadApiGatewayOperation(
      ActivityData trainingActivity,
      CancellationToken cancellationToken = default,
      IRetryHttpRequestAsyncPolicy retryPolicy = null
    ) : base(HttpMethod.Post, FeatureUriPath, default, retryPolicy, cancellationToken)
    {

      // Exclude unexisting timeseries
      if (null != trainingActivity.Timeseries)
      {
        // Keys are copied with ToList first, because removing entries while enumerating the live
        // Keys collection would throw InvalidOperationException.
        trainingActivity.Timeseries.Keys.ToList().ForEach(k =>
        {
          if (int.TryParse(k, out int timeseriesIndex))
          {
            // A numeric key is dropped when it maps to no SydenorAttribute value or to the
            // None value.
            if (!EnumUtils<SydenorAttribute>.TryConvert(timeseriesIndex, out SydenorAttribute routeAttribute)
              || routeAttribute == SydenorAttribute.None)
            {
              // Remove unexisting timeseries
              trainingActivity.Timeseries.Remove(k);
            }
          }
        });
      }

      var jsonSerializeOptions = JsonUtils.MakeCopy((options) =>
      {
        options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
      });

      // Backend can not handle null values
      var dataStr = JsonUtils.ToJSON(trainingActivity, jsonSerializeOptions);

      // Add the activity file to the content
      MultipartFormDataContentSetup contentSetup = new MultipartFormDataContentSetup()
        .WithPart(
          new StringMultiPartFormPart("file", EncoderUtils.ToBase64GzipString(dataStr))
        );

      // The body is fixed here, at construction. Changing the activity later has no effect on the
      // request.
      SetMultipartFormDataBody(contentSetup);
    }

    protected override async Task<string> ParseResponseAsync(HttpResponseMessage response)
    {
      // A null response, null content or a reply that parses to no dictionary all return null
      // instead of throwing.
      if (response != null && response.Content != null)
      {
        var json = JsonUtils.ToDictionary(await response.Content.ReadAsStringAsync());

        if (null != json)
        {
          return JsonConvertor.GetString(json, "activityId");
        }
      }
      return null;
    }
  }

}
