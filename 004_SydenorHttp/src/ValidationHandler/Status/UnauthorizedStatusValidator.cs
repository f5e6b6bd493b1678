/*
 * Turns a 401 response into an OAuth2 exception, reading the JSON error body when it can, and
 * never returns normally. Its order is 0, so it runs first among the validators built for a 401.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Model;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Http.ValidationHandler.Status;

public class UnauthorizedStatusValidator : BaseStatusValidator
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();
    
    public UnauthorizedStatusValidator() : base(HttpStatusCode.Unauthorized, 0)
    {
    }

    public override async Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default)
    {
        // Nothing checks the status here; the builder only hands this validator 401 responses.
        var stringContent = string.Empty;
        ApiGatewayValidationError error = null;

        try
        {
            stringContent = await response.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(stringContent))
            {
                error = stringContent.ToObject<ApiGatewayValidationError>();
            }
        }
        catch (System.Exception ex)
        {
            // ignore
            Log.Warn(ex, "API: {RequestId} not a JSON response", GetRequestId(response));
            // With debug logging enabled, a second warning adds the body through
            // SubstringMax(1000).
            if (Log.IsDebugEnabled)
            {
                Log.Warn(ex, "API: {RequestId} not a JSON response: {Data}", GetRequestId(response), stringContent.SubstringMax(1000));
            }
        }

        // A missing or invalid body gives an invalid-grant exception with no code, whose message
        // carries the reason phrase and the raw content.
        if (error == null || !error.IsValid)
        {
            string suffix =  $"Reason Phrase [{response.ReasonPhrase}], Raw Content [{stringContent}]";
            throw new OAuth2InvalidGrantException(null, $"Unauthorized http error. Failed to extract additional error information from http response. {suffix}");
        }

        // Special case
        if (error.Code == "unrecognized_client")
        {
            // Only the code "unrecognized_client" maps to an invalid-client exception, which falls
            // back to the reason phrase when the message is null.
            throw new OAuth2InvalidClientException(error.Message ?? response.ReasonPhrase);
        }
        
        // Any other code becomes an invalid-grant exception that carries that code.
        throw new OAuth2InvalidGrantException(error.Code, error.Message ?? $"Reason Phrase [{response.ReasonPhrase}], Raw Content [{stringContent}]");
    }
}
