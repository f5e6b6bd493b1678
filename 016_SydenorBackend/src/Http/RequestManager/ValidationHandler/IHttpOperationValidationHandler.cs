/*
 * Checks an HTTP response asynchronously; the cancellation token is optional and defaults to none.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler
{
    public interface IHttpOperationValidationHandler
    {
        Task ValidateResponseAsync(HttpResponseMessage response, CancellationToken ct = default);
    }
}
