using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler.Status
{
    /// <summary>
    /// Interface for validation of <see cref="HttpResponseMessage"/>.
    /// </summary>
    public abstract class BaseStatusValidator : IHttpStatusValidator
    {
        /// <summary>
        /// Create instance of <see cref="BaseStatusValidator"/>.
        /// </summary>
        /// <param name="status">Http Status code which failed on this validator or null if valid for all status code.</param>
        /// <param name="order">Number of priority. When multiple validator valid for current status code then execute validator with lower number first.</param>
        public BaseStatusValidator(HttpStatusCode? status, int order)
        {
            this.Status = status;
            this.Order = order;
        }
        
        /// <inheritdoc />
        public HttpStatusCode? Status { get; }

        /// <inheritdoc />
        public int Order { get; }
        
        /// <inheritdoc />
        public abstract Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default);

        /// <summary>
        /// Helper for log purpose.
        /// </summary>
        /// <param name="response">Http response message.</param>
        /// <returns>Unique request id.</returns>
        protected static string GetRequestId(HttpResponseMessage response)
        {
            return $"{response?.RequestMessage?.Method} {response?.RequestMessage?.RequestUri}";
        }
    }
}
