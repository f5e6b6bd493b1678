/*
 * Base for status validators. Status is the code a validator applies to, with null meaning any
 * code, and Order sets its position when the builder sorts them, lower first.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.ValidationHandler.Status;

public abstract class BaseStatusValidator : IHttpStatusValidator
{
    public abstract Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default);

    public BaseStatusValidator(HttpStatusCode? status, int order)
    {
        this.Status = status;
        this.Order = order;
    }

    public HttpStatusCode? Status
    {
        get;
    }

    public int Order
    {
        get;
    }

    protected static string GetRequestId(HttpResponseMessage response)
    {
        // Null-safe: a response without a request gives just a space.
        return $"{response?.RequestMessage?.Method} {response?.RequestMessage?.RequestUri}";
    }
}
