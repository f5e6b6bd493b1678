using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http.RequestManager.ValidationHandler.Status;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler
{
    /// <summary>
    /// Default implementation of <see cref="IHttpOperationValidationHandler"/> which use <see cref="HttpResponseMessage"/> and ApiGateway response base validation.
    /// </summary>
    public class BasicApiGatewayOperationValidationHandler : IHttpOperationValidationHandler
    {
        private readonly List<IHttpStatusValidator> validators;

        /// <summary>
        /// Creates new instance of <see cref="BasicApiGatewayOperationValidationHandler"/>.
        /// </summary>
        /// <param name="validators"> List of validators which must be execute on <see cref="HttpResponseMessage"/> </param>
        public BasicApiGatewayOperationValidationHandler(List<IHttpStatusValidator> validators)
        {
            this.validators = validators;
        }
        
        /// <inheritdoc />
        public async Task ValidateResponseAsync(HttpResponseMessage response, CancellationToken ct = default)
        {
            // Validators run one after another in list order, and the first one that throws stops
            // the rest. Cancellation is checked before and between them.
            ct.ThrowIfCancellationRequested();
            foreach (var validator in this.validators)
            {
                await validator.InvokeValidationAsync(response, ct);
                ct.ThrowIfCancellationRequested();
            }
        }
    }
}
