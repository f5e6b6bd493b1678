/*
 * Runs the multiplayer client from MultiplayerClientFactory against a LiteNetLib server in the
 * same process, and pumps both on the test thread. The server's receive handler decodes each
 * incoming message into the received list. The tests search that list to check what the client
 * sent and in which order. Connect builds the client around a RecordingWorker. PollUntil polls
 * client and server until a condition holds or ten seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using LiteNetLib;
using LiteNetLib.Utils;
using MPCommon;
using MPCommon.Messages;
using MPCommon.Model;
using Xunit;

namespace Sydenor.Tests.Multiplayer
{
    /// <summary>
    /// The client from the factory against an in-process LiteNetLib server on 127.0.0.1.
    /// </summary>
    public class MultiplayerClientTests : IDisposable
    {
        private readonly MPNetSerializer serializer = new MPNetSerializer();
        private readonly EventBasedNetListener serverEvents = new EventBasedNetListener();
        private readonly NetManager server;
        /// <summary>
        /// Only the server's receive handler fills this list. That handler runs inside
        /// server.PollEvents, so the list is read and written on the test thread alone. A message
        /// type with no case in the handler is kept with a null body.
        /// </summary>
        private readonly List<(MessageType Type, IMPNetSerializable Body)> received = new List<(MessageType, IMPNetSerializable)>();

        public MultiplayerClientTests()
        {
            // Connection requests are accepted only when they carry this key; AcceptIfKey rejects
            // the rest.
            serverEvents.ConnectionRequestEvent += request => request.AcceptIfKey("YOUR_CONNECTION_KEY");
            serverEvents.NetworkReceiveEvent += (peer, reader, channel, method) =>
            {
                // Reads the type first and then the body of the matching class, the same order the
                // serializer writes them in.
                var type = serializer.DeserializeType(reader);
                IMPNetSerializable body = type switch
                {
                    MessageType.ConnectRequest => serializer.DeserializeBody<ConnectRequestMessage>(reader),
                    MessageType.RiderInfo => serializer.DeserializeBody<RiderInfoMessage>(reader),
                    MessageType.RidersRuntimeData => serializer.DeserializeBody<RidersRuntimeDataMessage>(reader),
                    MessageType.RidersInfoRequest => serializer.DeserializeBody<RidersInfoRequestMessage>(reader),
                    _ => null
                };
                received.Add((type, body));
            };
            server = new NetManager(serverEvents, null);
            // Port 0 lets the system pick a free port, which Connect reads back through LocalPort.
            // IPv6None keeps the server on IPv4 loopback only.
            server.Start(System.Net.IPAddress.Loopback, System.Net.IPAddress.IPv6None, 0);
        }

        public void Dispose() => server.Stop();

        private IMultiplayerClient Connect(RecordingWorker worker)
        {
            // The first test expects to find these app and session ids in the
            // ConnectRequestMessage the server receives.
            var client = MultiplayerClientFactory.CreateMultiplayerClient("app-1", new SilentMpLogger(), null, worker, false, "session-1", null);
            client.Connect($"127.0.0.1:{server.LocalPort}");
            return client;
        }

        private void PollUntil(IMultiplayerClient client, Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // Each round pumps the client and then the server, so queued packets and events are
            // delivered on this thread. The assert after the loop turns a ten-second timeout into
            // a test failure instead of a hang.
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                client.Poll();
                server.PollEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        [Fact]
        public void Client_joins_the_room_sends_its_data_and_asks_for_unknown_riders()
        {
            var worker = new RecordingWorker();
            var client = Connect(worker);
            // The test waits only for the runtime data. It then expects the connect request to be
            // the first message and the rider info to be present, so it relies on the client
            // sending in that order.
            PollUntil(client, () => received.Exists(r => r.Type == MessageType.RidersRuntimeData));

            Assert.True(client.State.IsConnected);
            var connect = (ConnectRequestMessage)received[0].Body;
            Assert.Equal(("app-1", "session-1", worker.RoomId), (connect.AppId, connect.SessionId, connect.RoomId));
            Assert.Equal("me", ((RiderInfoMessage)received.Find(r => r.Type == MessageType.RiderInfo).Body).Rider.FirebaseUid);
            var own = ((RidersRuntimeDataMessage)received.Find(r => r.Type == MessageType.RidersRuntimeData).Body).RidersData[0];
            // The single record comes from RecordingWorker.FillRidersRuntimeData with Power 200
            // and no Id. The client must stamp it with its own peer id.
            Assert.Equal((client.ClientPeerId, 200f), (own.Id, own.Power));

            var others = new RidersRuntimeDataMessage();
            others.RidersData.Add(new RiderRuntimeData { Id = 77, Time = 1000, Status = RiderStatus.Running });
            // Rider 77 is unknown to the client. The worker records it and adds its id to the info
            // request, and the client sends that request back to the server.
            server.FirstPeer.Send(serializer.Serialize(MessageType.RidersRuntimeData, others, Config.ProtocolVersion), DeliveryMethod.ReliableOrdered);
            PollUntil(client, () => received.Exists(r => r.Type == MessageType.RidersInfoRequest));

            Assert.Equal(77, Assert.Single(worker.Received).Id);
            Assert.Equal(new[] { 77 }, ((RidersInfoRequestMessage)received.Find(r => r.Type == MessageType.RidersInfoRequest).Body).PeersIds);
            client.Disconnect();
            Assert.Equal(DisconnectedReasonType.ByClient, client.State.DisconnectedReason);
        }

        [Fact]
        public void Server_refusal_in_the_disconnect_data_ends_the_client_with_its_reason()
        {
            // The constructor's handler still runs first and records the message. This added
            // handler then answers the client's first message by disconnecting with a
            // ConnectRefused message as the disconnect data.
            serverEvents.NetworkReceiveEvent += (peer, reader, channel, method) =>
                peer.Disconnect(serializer.Serialize(MessageType.ConnectRefused,
                    new ConnectRefusedMessage { Reason = ConnectRefusedReason.OldClient }, Config.ProtocolVersion));
            var client = Connect(new RecordingWorker());

            PollUntil(client, () => client.State.State == ConnectionStateType.Disconnected);

            // OldClient in the refusal maps to ServerRefusedOldClient, and the state counts as a
            // total disconnection.
            Assert.Equal(DisconnectedReasonType.ServerRefusedOldClient, client.State.DisconnectedReason);
            Assert.True(client.State.IsTotalDisconnected);
            client.Disconnect();
        }
    }
}
