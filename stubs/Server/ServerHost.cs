// Stand-in for the app's servers (the backends that sydenor.ini names, all on this machine): the
// host of the backend stand-in. It listens on the ports of the given services, one route group per
// service (requests are told apart by the port they come in on), lets every area map its routes
// (each static class of BackendStandIn.Areas, through its Map(ServerHost)), logs each request on
// one line, answers an unserved path with a 404 in the error shape and runs the SNTP time server
// and the multiplayer relay. Hubs take the host from the services. Main and the tests start it alike.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Serialization;

namespace BackendStandIn
{
    public sealed class ServerHost : IAsyncDisposable
    {
        private readonly WebApplication app;
        private readonly Dictionary<string, RouteGroupBuilder> routes = new Dictionary<string, RouteGroupBuilder>();
        private readonly Action<string> log;
        private Sntp sntp;
        private Relay relay;

        private ServerHost(WebApplication app, IReadOnlyDictionary<string, Uri> urls, ServerState state, Action<string> log)
        {
            this.app = app;
            this.log = log;
            Urls = urls;
            State = state;
        }

        /// <summary>
        /// The services by their sydenor.ini key, with the ports really bound.
        /// </summary>
        public IReadOnlyDictionary<string, Uri> Urls { get; }

        public ServerState State { get; }

        /// <summary>
        /// The UDP port the SNTP time server answers on; null when it could not be bound.
        /// </summary>
        public int? SntpPort => sntp?.Port;

        /// <summary>
        /// The UDP port the multiplayer relay listens on.
        /// </summary>
        public int RelayPort => relay.Port;

        public IServiceProvider Services => app.Services;

        /// <summary>
        /// Writes a line to the server's log.
        /// </summary>
        public void Log(string line) => log(line);

        /// <summary>
        /// The routes of one service (a sydenor.ini key): they answer only on that service's port.
        /// </summary>
        public IEndpointRouteBuilder Routes(string service) => routes[service];

        /// <summary>
        /// The routes of one service that serve a signed-in rider: a handler takes the rider as an
        /// Account parameter, and a request without a valid access token is answered with a 401.
        /// </summary>
        public IEndpointRouteBuilder SignedInRoutes(string service)
        {
            var group = routes[service].MapGroup("");
            group.AddEndpointFilter(async (context, next) =>
                State.SignedIn(context.HttpContext) == null ? Replies.NotSignedIn(context.HttpContext) : await next(context));
            return group;
        }

        /// <summary>
        /// The services of a sydenor.ini: each key whose value is an http address on this machine.
        /// </summary>
        public static Dictionary<string, Uri> ReadIni(string path)
        {
            var urls = new Dictionary<string, Uri>();
            foreach (var line in File.ReadAllLines(path))
            {
                var separator = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || separator <= 0)
                    continue;
                if (Uri.TryCreate(line.Substring(separator + 1).Trim(), UriKind.Absolute, out var url)
                    && url.Scheme == Uri.UriSchemeHttp && url.IsLoopback)
                    urls[line.Substring(0, separator).Trim()] = url;
            }
            return urls;
        }

        /// <summary>
        /// Starts the server for the given services; a service on port 0 gets a free port, and so does
        /// the SNTP server and the multiplayer relay on port 0. The state is seeded from the data
        /// folder. Each request is logged on one line through log. An SNTP port that cannot be bound
        /// (123 needs root) is logged, and the server runs without the time server.
        /// </summary>
        /// <exception cref="IOException">a port other than the SNTP one is taken</exception>
        public static async Task<ServerHost> StartAsync(IReadOnlyDictionary<string, Uri> services, string dataFolder, int sntpPort, int relayPort, Action<string> log)
        {
            var urls = services.ToDictionary(s => s.Key, s => s.Value.Port == 0 ? new UriBuilder(s.Value) { Port = FreePort() }.Uri : s.Value);
            var ports = urls.GroupBy(u => u.Value.Port).ToList();
            foreach (var port in ports)
                CheckFree(port.Key, string.Join(", ", port.Select(u => u.Key)));

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dataFolder });
            builder.Logging.ClearProviders().AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                foreach (var port in ports)
                    kestrel.Listen(IPAddress.Loopback, port.Key);
            });
            builder.Services.ConfigureHttpJsonOptions(json =>
            {
                json.SerializerOptions.PropertyNamingPolicy = null;
                json.SerializerOptions.PropertyNameCaseInsensitive = true;
                json.SerializerOptions.NumberHandling = JsonNumberHandling.AllowReadingFromString;
            });
            // The hubs' payloads in PascalCase with dictionary keys as they are, as the replies.
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol(json => json.PayloadSerializerSettings.ContractResolver = new DefaultContractResolver());
            ServerHost host = null;
            builder.Services.AddSingleton(_ => host);

            host = new ServerHost(builder.Build(), urls, new ServerState(dataFolder, urls["CdnUrl"]) { RidersPortalUrl = urls["RidersPortalUrl"] }, log);
            host.app.Use(host.LogRequest);
            foreach (var url in urls)
                host.routes[url.Key] = host.app.MapGroup("").RequireHost("*:" + url.Value.Port);
            foreach (var area in typeof(ServerHost).Assembly.GetTypes()
                         .Where(t => t.Namespace == "BackendStandIn.Areas" && t.IsAbstract && t.IsSealed)
                         .OrderBy(t => t.Name))
                area.GetMethod("Map", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { host });
            host.app.MapFallback(Replies.NotFound);

            try
            {
                try
                {
                    host.sntp = Sntp.Start(sntpPort);
                }
                catch (IOException e)
                {
                    log($"No time server: {e.Message}");
                }
                host.relay = Relay.Start(relayPort, log);
                await host.app.StartAsync();
            }
            catch
            {
                await host.DisposeAsync();
                throw;
            }
            return host;
        }

        /// <summary>
        /// Ends when the process is asked to stop (Ctrl+C).
        /// </summary>
        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            sntp?.Dispose();
            relay?.Dispose();
            await app.DisposeAsync();
        }

        // One line per request: time, port, method, path and query, status, duration, and the
        // signed-in user where the request carries one. An error that escapes an area is answered
        // with a 500 in the error shape.
        private async Task LogRequest(HttpContext context, Func<Task> next)
        {
            var clock = Stopwatch.StartNew();
            try
            {
                await next();
            }
            catch (Exception e) when (!context.Response.HasStarted)
            {
                log($"{context.Request.Method} {context.Request.Path} failed: {e}");
                await Replies.Error(context, 500, "internal_error", e.Message).ExecuteAsync(context);
            }
            var user = State.SignedIn(context);
            var unserved = context.Items.ContainsKey(Replies.NotServed) ? " (not served)" : "";
            log($"{DateTime.Now:HH:mm:ss.fff} :{context.Connection.LocalPort} {context.Request.Method} {context.Request.Path}{context.Request.QueryString}"
                + $" -> {context.Response.StatusCode}{unserved} {clock.ElapsedMilliseconds} ms{(user == null ? "" : " as " + user.Uid)}");
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void CheckFree(int port, string services)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                throw new IOException($"Port {port} ({services}) on 127.0.0.1 is taken or not allowed: {e.Message}", e);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
