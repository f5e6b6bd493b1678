/*
 * Contract for checking a response asynchronously; the cancellation token defaults to none.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.ValidationHandler
{
    public interface IHttpOperationValidationHandler
    {
        Task ValidateResponseAsync(HttpResponseMessage response, CancellationToken ct = default);
    }
}
