/*
 * Serves a free loopback port with HttpListener and hands each request to the Handler delegate the
 * test sets, on its own pool task, counting every request. The constructor finds the port by
 * briefly binding a TcpListener to port 0, then starts listening and launches the accept loop; the
 * loop ends when GetContextAsync throws after Dispose stops the listener. Handler should be set
 * before the first request arrives, because calling a null delegate throws and that request's
 * response is aborted. CreateManager wires an HttpRequestManager whose token providers give no
 * token container and only CancellationToken.None.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http;
using Sydenor.Http.Auth;
using Sydenor.Http.Base;
using Sydenor.Http.Core;

namespace Sydenor.Tests.Http
{
    /// <summary>
    /// HttpListener on 127.0.0.1 answering each request with what the test sets in Handler.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Incremented with Interlocked on handler tasks and read with Volatile, because those
        /// tasks run on pool threads apart from the test.
        /// </summary>
        private int requests;

        public TestServer()
        {
            // Port 0 lets the OS pick a free port; the probe is stopped so that HttpListener can
            // claim the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUri = new Uri($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add(BaseUri.ToString());
            listener.Start();
            // The accept loop runs in the background and is never awaited.
            _ = Task.Run(AcceptLoop);
        }

        public Uri BaseUri { get; }

        public Func<HttpListenerContext, Task> Handler { get; set; }

        public int Requests => Volatile.Read(ref requests);

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Throws once the listener is stopped or closed, which the catch turns into
                    // the end of the loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                // Each request runs on its own task, so a slow handler does not hold up accepting
                // the next request.
                _ = Task.Run(async () =>
                {
                    // Counted before the handler runs, so a request whose handler throws still
                    // counts.
                    Interlocked.Increment(ref requests);
                    try
                    {
                        // If Handler throws, the catch aborts the response instead of sending a
                        // status.
                        await Handler(context);
                        // Close sends whatever status and headers the handler set, or 200 if it
                        // set none.
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        context.Response.Abort();
                    }
                });
            }
        }

        public static async Task Answer(HttpListenerContext context, int status, string body = null)
        {
            context.Response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                // Setting the length before writing sends the body with a fixed Content-Length.
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            }
        }

        public void Dispose()
        {
            // Stopping makes the pending GetContextAsync throw, which ends AcceptLoop.
            listener.Stop();
            listener.Close();
        }

        /// <summary>
        /// The request manager as the container builds it, with no user token and no cancellation.
        /// </summary>
        public static HttpRequestManager CreateManager()
        {
            var config = new BaseHttpConfig();
            // NoTokens implements both provider interfaces, so a separate instance fills each of
            // the two provider parameters.
            return new HttpRequestManager(new HttpClientFactory(new UserAgentProvider(config)), new NoTokens(), new NoTokens(), config);
        }

        private sealed class NoTokens : IRequestOAuthTokenProvider, IHttpCancellationTokenProvider
        {
            /// <summary>
            /// No token container is returned, so no user token is available to requests.
            /// </summary>
            public IOAuthTokenContainer GetTokenContainer(CancellationToken ct) => null;
            public CancellationToken GetUserOperationToken() => CancellationToken.None;
            public CancellationToken GetOperationToken() => CancellationToken.None;
        }
    }
}
