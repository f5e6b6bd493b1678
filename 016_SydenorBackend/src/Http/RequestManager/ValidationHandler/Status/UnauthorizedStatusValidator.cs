/*
 * Converts a 401 response into an OAuth2 exception and never returns normally. It reads the body,
 * tries to parse an ApiGatewayValidationError and picks the exception type from the parsed code.
 * Its order of 0 puts it first among the validators selected for 401.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Http.RequestManager.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler.Status
{
    /// <summary>
    /// Validator for <see cref="HttpStatusCode.Unauthorized"/> status.
    /// </summary>
    public class UnauthorizedStatusValidator : BaseStatusValidator
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Creates instance of <see cref="UnauthorizedStatusValidator"/>.
        /// </summary>
        public UnauthorizedStatusValidator() : base(HttpStatusCode.Unauthorized, 0)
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
                // Parse failures are only logged, so the raw body, if it was read, still reaches
                // the exception message below.
                Log.Warn(ex, "API: {RequestId} not a JSON response", GetRequestId(response));
                if (Log.IsDebugEnabled)
                {
                    Log.Warn(
                        ex, 
                        "API: {RequestId} not a JSON response: {Data}", 
                        new object[]{GetRequestId(response), raw.SubstringMax(1000)});
                }
            }

            // A null result and a parsed error with an empty Code both land here. They are
            // reported as an invalid grant with no code, and the message carries the reason phrase
            // and the raw body.
            if (error is not {IsValid: true})
            {
                throw new OAuth2InvalidGrantException(null, $"Unauthorized http error. Failed to extract additional error information from http response. Reason Phrase [{response.ReasonPhrase}], Raw Content [{raw}]");
            }

            // This is the only code mapped to an invalid-client exception; any other non-empty
            // code becomes an invalid grant that carries that code.
            if (error.Code == "unrecognized_client")
            {
                throw new OAuth2InvalidClientException(error.Message ?? response.ReasonPhrase);
            }

            throw new OAuth2InvalidGrantException(error.Code, error.Message ?? $"Reason Phrase [{response.ReasonPhrase}], Raw Content [{raw}]");
        }
    }
}
