using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler.Status
{
    /// <summary>
    /// Handles one status code in a validation chain ordered by Order.
    /// </summary>
    public interface IHttpStatusValidator
    {
        /// <summary>
        /// Sets the status value to corespond to the specific response status code and be validated by <see cref="HttpStatusResponseValidationHandler"/>
        /// </summary>
        HttpStatusCode? Status { get; }

        /// <summary>
        /// The order or validation list execution queue.
        /// </summary>
        int Order { get; }

        /// <summary>
        /// Called for responses whose status matches Status.
        /// </summary>
        Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default);
    }
}
