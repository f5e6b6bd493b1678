/*
 * Disposable factory for HttpClient instances; each method can take an extra delegating handler.
 */
using System;
using System.Net.Http;

namespace Sydenor.Http.Core
{
    public interface IHttpClientFactory : IDisposable
    {
        HttpClient Create(DelegatingHandler extraHandler = null);

        HttpClient CreateWithUA(DelegatingHandler extraHandler = null);
    }
}
