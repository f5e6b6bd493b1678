// Stand-in for the app's servers: the companion app's hub (/ar), which pairs the app with a
// companion (a phone) signed in to the same account. The app introduces itself with Handshake and
// a companion with CompanionHandshake (the same JSON: version, protocol, deviceName); each side is
// answered, and the other side told, with ConnectionState: whether the other side is connected,
// its device, and whether their protocols differ. The app's StateUpdate, RideData and SendAction
// go to the account's companions under the same names, and a companion's CompAppAction and
// CompAppStateUpdate to the account's apps; when the last of one side leaves, the other side hears
// Disconnected. KeepAlive only keeps the connection in use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using BackendStandIn.Areas;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// The devices connected to the companion hub, by connection id.
        /// </summary>
        public Dictionary<string, CompAppDevice> CompAppDevices { get; } = new Dictionary<string, CompAppDevice>();
    }
}

namespace BackendStandIn.Areas
{
    public sealed class CompAppHub : SignedInHub
    {
        // The app's connection states (CompAppState) and version check flag (VersionCheckFlag).
        private const int Connected = 1;
        private const int Disconnected = 2;
        private const int ProtocolMismatch = 1;

        public CompAppHub(ServerHost host) : base(host)
        {
        }

        public Task Handshake(string json) => Introduce(json, companion: false);

        public Task CompanionHandshake(string json) => Introduce(json, companion: true);

        public Task KeepAlive() => Task.CompletedTask;

        public Task StateUpdate(string json) => FromApp("StateUpdate", json);

        public Task RideData(string json) => FromApp("RideData", json);

        public Task SendAction(int type, string json) => FromApp("SendAction", type, json);

        public Task CompAppAction(string action, string data) => FromCompanion("CompAppAction", action, data);

        public Task CompAppStateUpdate(string json) => FromCompanion("CompAppStateUpdate", json);

        public override async Task OnDisconnectedAsync(Exception exception)
        {
            CompAppDevice device;
            bool sideLeft;
            lock (State.Gate)
            {
                State.CompAppDevices.Remove(Context.ConnectionId, out device);
                sideLeft = device != null && Side(device.Companion).Count == 0;
            }
            if (sideLeft)
                await Clients.Group(Group(!device.Companion)).SendAsync("ConnectionState", new { Status = Disconnected, DeviceInfo = (CompAppDevice)null, VersionCheckFlag = 0 });
            await base.OnDisconnectedAsync(exception);
        }

        private async Task Introduce(string json, bool companion)
        {
            var device = JsonSerializer.Deserialize<CompAppDevice>(string.IsNullOrEmpty(json) ? "{}" : json, Replies.Json);
            device.Uid = User.Uid;
            device.Companion = companion;
            CompAppDevice other;
            lock (State.Gate)
            {
                State.CompAppDevices[Context.ConnectionId] = device;
                other = Side(!companion).LastOrDefault();
            }
            await Groups.AddToGroupAsync(Context.ConnectionId, Group(companion));
            await Clients.Caller.SendAsync("ConnectionState", ConnectionState(other, device));
            if (other != null)
                await Clients.Group(Group(!companion)).SendAsync("ConnectionState", ConnectionState(device, other));
        }

        private Task FromApp(string method, params object[] args) =>
            Role() == false ? Clients.Group(Group(true)).SendCoreAsync(method, args) : Task.CompletedTask;

        private Task FromCompanion(string method, params object[] args) =>
            Role() == true ? Clients.Group(Group(false)).SendCoreAsync(method, args) : Task.CompletedTask;

        /// <summary>
        /// Whether this connection is a companion; null before its handshake.
        /// </summary>
        private bool? Role()
        {
            lock (State.Gate)
                return State.CompAppDevices.TryGetValue(Context.ConnectionId, out var device) ? device.Companion : null;
        }

        private List<CompAppDevice> Side(bool companion) =>
            State.CompAppDevices.Values.Where(d => d.Uid == User.Uid && d.Companion == companion).ToList();

        private string Group(bool companion) => (companion ? "companion:" : "app:") + User.Uid;

        // What one side is told of the other.
        private static object ConnectionState(CompAppDevice other, CompAppDevice own) => new
        {
            Status = other == null ? Disconnected : Connected,
            DeviceInfo = other,
            VersionCheckFlag = other != null && other.Protocol != own.Protocol ? ProtocolMismatch : 0
        };
    }

    /// <summary>
    /// A device on the companion hub: the handshake's fields, its account and its side.
    /// </summary>
    public sealed class CompAppDevice
    {
        public string Version { get; set; }
        public int Protocol { get; set; }
        public string DeviceName { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string Uid { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public bool Companion { get; set; }
    }
}
