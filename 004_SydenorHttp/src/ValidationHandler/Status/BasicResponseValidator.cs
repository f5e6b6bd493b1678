/*
 * Fallback validator that passes any success status and throws for every other one, preferring a
 * typed API gateway error parsed from the JSON body.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Exceptions;
using Sydenor.Http.Model;
using PeldaRia.Logging;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Http.ValidationHandler.Status;

public class BasicResponseValidator : BaseStatusValidator
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();
    
    public BasicResponseValidator() : base(null, 100)
    {
    }

    public override async Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default)
    {
        if (response.IsSuccessStatusCode)
        {
            return;
        }

        // If reading the body fails, the raw content stays empty; if only parsing fails, it holds
        // the body text. Either way the problem is logged and the raw text still goes into the
        // exception.
        var stringContent = string.Empty;
        ApiGatewayValidationError error = null;
        if (response.Content != null)
        {
            try
            {
                stringContent = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(stringContent))
                {
                    error = stringContent.ToObject<ApiGatewayValidationError>();
                }
            }
            catch (Exception ex)
            {
                // ignore
                Log.Warn(ex, "API: {RequestId} not a JSON response", GetRequestId(response));
            }
        }

        // A parsed object with neither Message nor Code is treated like unparsable content.
        if (error == null || (string.IsNullOrEmpty(error.Message) && string.IsNullOrEmpty(error.Code)))
        {
            throw new ApiGatewayResponseException(
                "Cannot parse content as JSON (ApiError)",
                response.StatusCode,
                stringContent
            );
        }
    
        throw new ApiGatewayValidationException(response.StatusCode, error, stringContent);
    }
}
