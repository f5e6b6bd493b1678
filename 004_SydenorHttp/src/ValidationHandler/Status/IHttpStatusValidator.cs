/*
 * Contract for a response validator tied to an optional status code, with an Order value and an
 * asynchronous validation method.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.ValidationHandler.Status
{
    public interface IHttpStatusValidator
    {
        HttpStatusCode? Status { get; }

        int Order { get; }

        Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default);
    }
}
