/*
 * A single HTTP request ready to send, with its method, message, URI and request id. Headers are
 * added through a callback that reports success. It also holds a token container and a delegate
 * that receives the response.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Sydenor.Backend.Auth;

namespace Sydenor.Backend.Http.RequestManager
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
