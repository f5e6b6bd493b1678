/*
 * Runs a fixed list of status validators one after another against a response. A validator reports
 * a problem by throwing, which ends the run.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.ValidationHandler.Status;

namespace Sydenor.Http.ValidationHandler;

public class BasicApiGatewayOperationValidationHandler : IHttpOperationValidationHandler
{
    private readonly List<IHttpStatusValidator> validators;

    public BasicApiGatewayOperationValidationHandler(List<IHttpStatusValidator> validators)
    {
        this.validators = validators;
    }

    public async Task ValidateResponseAsync(HttpResponseMessage response, CancellationToken ct = default)
    {
        // Cancellation is checked before the first validator and after each one, so even an empty
        // list throws on a cancelled token.
        ct.ThrowIfCancellationRequested();
        foreach (var validator in this.validators)
        {
            await validator.InvokeValidationAsync(response, ct);
            ct.ThrowIfCancellationRequested();
        }
    }
}
