/*
 * Turns a 422 response into an ApiGatewayValidationException and always throws. Its order is 10,
 * so for a 422 it runs before BasicResponseValidator (order 100), which therefore never gets to
 * check that response.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Exceptions;
using Sydenor.Http.Model;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Http.ValidationHandler.Status;

public class ValidationErrorStatusValidator : BaseStatusValidator
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();
    
    public ValidationErrorStatusValidator() : base(HttpStatusCode.UnprocessableEntity, 10)
    {
    }

    public override async Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default)
    {
        var stringContent = string.Empty;
        ApiGatewayValidationError error = null;
        
        // If reading the body throws, the raw content stays empty and only the log records the
        // failure.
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
            if (Log.IsDebugEnabled)
            {
                Log.Warn(ex, "API: {RequestId} not a JSON response: {Data}", GetRequestId(response), stringContent.SubstringMax(1000));
            }
        }

        // When parsing failed or the body was empty, a fallback error is built from the status
        // code's enum name and the raw body. Unlike BasicResponseValidator, a parsed error with
        // empty fields is passed on as it is.
        throw new ApiGatewayValidationException(
            response.StatusCode,
            error ?? new (response.StatusCode.ToString(), stringContent),
            rawResponseContent: stringContent
        );
    }
}
