// Stand-in for the app's servers: the three SignalR hubs on the ports and paths of sydenor.ini
// (the companion app's /ar, the server events' /main and the ride chat's /chat), with the
// Newtonsoft JSON protocol the host registers. Only a signed-in user connects: the negotiation
// and the connection carry the access token (the Bearer header or the access_token query), and
// without a valid one both are a 401. Each hub connection and its end are logged.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;

namespace BackendStandIn.Areas
{
    public static class Hubs
    {
        public static void Map(ServerHost host)
        {
            MapHub<CompAppHub>(host, "AppControlCompAppHubUrl");
            MapHub<ServerEventHub>(host, "NrtcMainHubUrl");
            MapHub<ChatHub>(host, "NrtcChatHubUrl");
            host.State.ConnectServerEvents(host.Services.GetRequiredService<IHubContext<ServerEventHub>>(), host.Log);
        }

        private static void MapHub<THub>(ServerHost host, string service) where THub : Hub =>
            host.Routes(service).MapHub<THub>(host.Urls[service].AbsolutePath).Add(endpoint =>
            {
                var next = endpoint.RequestDelegate;
                endpoint.RequestDelegate = context => host.State.SignedIn(context) == null
                    ? Replies.NotSignedIn(context).ExecuteAsync(context)
                    : next(context);
            });
    }

    /// <summary>
    /// A hub whose connections belong to the signed-in user they were opened with.
    /// </summary>
    public abstract class SignedInHub : Hub
    {
        protected SignedInHub(ServerHost host)
        {
            Host = host;
        }

        protected ServerHost Host { get; }

        protected ServerState State => Host.State;

        /// <summary>
        /// The account of this connection.
        /// </summary>
        protected Account User => (Account)Context.Items[nameof(User)];

        private string Path => Context.GetHttpContext()?.Request.Path;

        public override Task OnConnectedAsync()
        {
            var user = State.SignedIn(Context.GetHttpContext());
            Context.Items[nameof(User)] = user;
            Host.Log($"{DateTime.Now:HH:mm:ss.fff} hub {Path}: {user.Uid} connected ({Context.ConnectionId})");
            return Task.CompletedTask;
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            Host.Log($"{DateTime.Now:HH:mm:ss.fff} hub {Path}: {User.Uid} disconnected ({Context.ConnectionId}){(exception == null ? "" : ": " + exception.Message)}");
            return Task.CompletedTask;
        }
    }
}
