/*
 * Converts a 422 response into an ApiGatewayValidationException in every case. Its order of 10
 * places it ahead of the generic validator (order 100), which would otherwise also match 422 and
 * might throw a less specific exception.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Http.RequestManager.Exceptions;
using Sydenor.Backend.Http.RequestManager.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler.Status
{
    /// <summary>
    /// Validator for status 422 (ApiGateway validation error).
    /// </summary>
    public class ValidationErrorStatusValidator : BaseStatusValidator
    {
        private const HttpStatusCode SharedApiGatewayValidationError = (HttpStatusCode)422;

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Creates instance of <see cref="ValidationErrorStatusValidator"/>,
        /// </summary>
        public ValidationErrorStatusValidator() : base(SharedApiGatewayValidationError, 10)
        {
        }
        
        /// <inheritdoc />
        public override async Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default)
        {
            string raw = string.Empty;
            ApiGatewayValidationError error = null;
            
            try
            {
                raw = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(raw))
                    error = raw.ToObject<ApiGatewayValidationError>();
            }
            catch (System.Exception ex)
            {
                // A body that can't be parsed is logged here and still reported through the
                // exception below.
                Log.Warn(ex, "API: {RequestId} not a JSON response", GetRequestId(response));
                if (Log.IsDebugEnabled)
                {
                    Log.Warn(
                        ex, 
                        "API: {RequestId} not a JSON response: {Data}", 
                        new object[]{GetRequestId(response), raw.SubstringMax(1000)});
                }
            }

            // A parsed error is kept even if its fields are empty. Without one, an error is built
            // from the status code's name and the raw body. For example, an empty body skips
            // parsing and gives a Message of "".
            throw new ApiGatewayValidationException(response.StatusCode, error ?? new ApiGatewayValidationError(response.StatusCode.ToString(), raw), rawResponseContent: raw);
        }
    }
}
