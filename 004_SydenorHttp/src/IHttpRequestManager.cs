/*
 * Contract for placing an operation on a given queue and awaiting its response. It has overloads
 * for auth gateway operations, API operations and plain request operations.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;

namespace Sydenor.Http
{
    public interface IHttpRequestManager
    {
        Task<HttpResponseMessage> AddOperation(IAuthApiGatewayOperation operation, QueueId queueId);

        Task<HttpResponseMessage> AddOperation(IHttpApiOperation operation, QueueId queueId);

        Task<HttpResponseMessage> AddOperation(IHttpRequestOperation operation, QueueId queueId);
    }
}
