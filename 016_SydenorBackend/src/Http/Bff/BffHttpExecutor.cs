/*
 * Sends BFF operations by wrapping each one with the current Firebase user id and queuing it on
 * the service-request queue of the shared HTTP request manager, whose task yields the response.
 */
namespace Sydenor.Backend.Http.Bff
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using SoldeTia.Bff.Client;
    using JetBrains.Annotations;
    using Sydenor.Backend.Auth.AuthService;
    using Sydenor.Http;
    using Sydenor.Backend.Http.RequestManager;

    [UsedImplicitly]
    public class BffHttpExecutor : IBffOperationExecutor
    {
        private readonly IHttpRequestManager httpRequestManager;
        private readonly IOAuthTokenProvider oAuthTokenProvider;

        public BffHttpExecutor(IHttpRequestManager httpRequestManager, IOAuthTokenProvider oAuthTokenProvider)
        {
            // Both dependencies are required, so a null fails at construction rather than on the
            // first request.
            this.httpRequestManager = httpRequestManager ?? throw new ArgumentNullException(nameof(httpRequestManager));
            this.oAuthTokenProvider = oAuthTokenProvider ?? throw new ArgumentNullException(nameof(oAuthTokenProvider));
        }

        public Task<HttpResponseMessage> ExecuteBffOperationAsync(IBffOperation operation)
        {
            // The user id is read from the token provider at the moment the operation is queued.
            return httpRequestManager.AddOperation(
                new BffOperationWrapper(operation, oAuthTokenProvider.FirebaseUid),
                Sydenor.Http.Core.QueueId.ServiceRequests);
        }
    }
}
