/*
 * Accepts an operation of any of three kinds together with a queue id and returns a task for the
 * HTTP response; it also serves as a BFF operation executor.
 */
using System.Net.Http;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;

namespace Sydenor.Backend.Http.RequestManager
{
    public interface IHttpRequestManager : IBffOperationExecutor
    {
        Task<HttpResponseMessage> AddOperation(IAuthApiGatewayOperation operation, QueueId queueId);
        Task<HttpResponseMessage> AddOperation(IHttpApiOperation operation, QueueId queueId);
        Task<HttpResponseMessage> AddOperation(IHttpRequestOperation operation, QueueId queueId);
    }
}
