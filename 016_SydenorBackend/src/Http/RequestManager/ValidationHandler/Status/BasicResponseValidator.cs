/*
 * Turns any non-success response into an exception by reading the body and trying to parse it as
 * an ApiGatewayValidationError. Its null Status makes it apply to every status code. Its order of
 * 100 sorts it after the 401 validator (order 0) and the 422 validator (order 10). A body that
 * yields a code or a message becomes an ApiGatewayValidationException. Anything else becomes a
 * plain ApiGatewayResponseException carrying the raw text.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Http.RequestManager.Exceptions;
using Sydenor.Backend.Http.RequestManager.Model;
using Sydenor.Backend.Settings;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler.Status
{
    /// <summary>
    /// Basic validator for GageWay responses. When status code isn't <see cref="HttpStatusCode.OK"/> and deserialization of body is not possible.
    /// </summary>
    public class BasicResponseValidator : BaseStatusValidator
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Creates basic validator.
        /// </summary>
        public BasicResponseValidator() : base(null, 100)
        {
        }

        /// <inheritdoc />
        public override Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default) =>
            InvokeValidationAsyncInternal(response, ct);

        private async Task InvokeValidationAsyncInternal(HttpResponseMessage response, CancellationToken ct)
        {
            // Success status codes pass without reading the body.
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            string stringContent = string.Empty;
            ApiGatewayValidationError error = null;
            if (response.Content != null)
            {
                try
                {
                    stringContent = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(stringContent))
                        error = stringContent.ToObject<ApiGatewayValidationError>();
                }
                catch (System.Exception ex)
                {
                    // Read and parse failures are only logged, so the generic exception below
                    // still fires with whatever text was read.
                    Log.Warn(ex, "API: {RequestId} not a JSON response", GetRequestId(response));
                    if (Log.IsDebugEnabled && AppConfig.DebugApiOperation)
                    {
                        Log.Debug(
                            "API: {RequestId} not a JSON response: {Data}", 
                            GetRequestId(response),
                            stringContent.SubstringMax(1000));
                    }
                }
            }

            // Null content, an empty body, a failed parse, or JSON that sets neither Code nor
            // Message all end here. The generic exception keeps the raw text, so callers can still
            // inspect the body.
            if (error == null || string.IsNullOrEmpty(error.Message) && string.IsNullOrEmpty(error.Code))
            {
                throw new ApiGatewayResponseException("Cannot parse content as JSON (ApiError)", response.StatusCode, stringContent);
            }

            throw new ApiGatewayValidationException(response.StatusCode, error, stringContent);
        }
    }
}
