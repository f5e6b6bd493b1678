/*
 * Creates HttpClients, each optionally with an extra delegating handler; CreateWithUA is the
 * variant that includes the user agent.
 */
using System;
using System.Net.Http;

namespace Sydenor.Backend.Http
{
    public interface IHttpClientFactory : IDisposable
    {
        HttpClient Create(DelegatingHandler extraHandler = null);
        HttpClient CreateWithUA(DelegatingHandler extraHandler = null);
    }
}
