/*
 * Contract for a single HTTP request. It exposes the method, URI, message and id, and a send
 * method that takes the client. It also holds a callback for the response, a token container, and
 * a delegate-based header add that reports success as a bool.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Sydenor.Http.Auth;

namespace Sydenor.Http.Operation
{
    public interface IHttpRequestOperation : IRequestOperation
    {
        Func<HttpResponseMessage, Task> ResponseDelegate { get; set; }

        Task<HttpResponseMessage> SendAsync(HttpClient httpClient);

        HttpMethod HttpMethod { get; }

        HttpRequestMessage RequestMessage { get; }

        Uri RequestUri { get; }

        string GetRequestId();

        bool TryAddHeader(Func<HttpRequestHeaders, bool> addAction);

        IOAuthTokenContainer TokenContainer { get; set; }
    }
}
