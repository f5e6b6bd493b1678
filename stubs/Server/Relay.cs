// Stand-in for the app's multiplayer server: a LiteNetLib relay on UDP 127.0.0.1, speaking the
// app's own messages (002_MPCommon) with its serializer. A peer that brings the app's connection
// key is let in; its ConnectRequest puts it in the room it names (a route's free ride, or an event
// session), or refuses it: an older protocol than the relay's, or a rider whose account already
// rides on another session. Rider info, runtime data, split results and kudos go to the other
// peers of the room, each written in the protocol version that peer speaks; a RidersInfoRequest is
// answered with the infos the relay holds, and a peer whose info it lacks is asked to send it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using LiteNetLib;
using LiteNetLib.Utils;
using MPCommon;
using MPCommon.Messages;

namespace BackendStandIn
{
    public sealed class Relay : IDisposable
    {
        /// <summary>
        /// The port the app's client connects to when an endpoint names none.
        /// </summary>
        public const int DefaultPort = 14325;

        private const string ConnectionKey = "YOUR_CONNECTION_KEY";

        private readonly object gate = new object();
        private readonly MPNetSerializer serializer = new MPNetSerializer();
        private readonly Dictionary<int, Member> members = new Dictionary<int, Member>();
        private readonly Dictionary<(RoomId, short), Dictionary<int, SplitResult>> splits = new Dictionary<(RoomId, short), Dictionary<int, SplitResult>>();
        private readonly Action<string> log;
        private readonly NetManager net;

        private Relay(Action<string> log)
        {
            this.log = log;
            var events = new EventBasedNetListener();
            events.ConnectionRequestEvent += request => request.AcceptIfKey(ConnectionKey);
            events.NetworkReceiveEvent += (peer, reader, channel, method) => Locked(() => Receive(peer, reader));
            events.PeerDisconnectedEvent += (peer, info) => Locked(() => Leave(peer, info.Reason.ToString()));
            net = new NetManager(events, null) { UnsyncedEvents = true };
        }

        public int Port => net.LocalPort;

        /// <summary>
        /// Relays on the port (0: a free one) until disposed; each join, refusal and leave is logged.
        /// </summary>
        /// <exception cref="IOException">the port is taken</exception>
        public static Relay Start(int port, Action<string> log)
        {
            var relay = new Relay(log);
            if (!relay.net.Start(IPAddress.Loopback, IPAddress.IPv6None, port))
                throw new IOException($"UDP port {port} (multiplayer relay) on 127.0.0.1 is taken or not allowed.");
            return relay;
        }

        public void Dispose() => net.Stop();

        private void Locked(Action action)
        {
            lock (gate)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    log("relay: a message failed: " + e.Message);
                }
            }
        }

        private void Receive(NetPeer peer, NetDataReader reader)
        {
            var type = serializer.DeserializeType(reader);
            if (type == MessageType.ConnectRequest)
            {
                Join(peer, reader);
                return;
            }
            if (!members.TryGetValue(peer.Id, out var member))
                return;
            switch (type)
            {
                case MessageType.RiderInfo:
                    var rider = serializer.DeserializeBody<RiderInfoMessage>(reader, member.Version).Rider;
                    rider.PeerId = peer.Id;
                    var other = members.Values.FirstOrDefault(m => m != member && m.Rider?.FirebaseUid == rider.FirebaseUid);
                    if (other != null && other.SessionId != member.SessionId)
                    {
                        Refuse(peer, ConnectRefusedReason.RiderAlreadyConnected, $"{rider.FirebaseUid} already rides in another session");
                        return;
                    }
                    member.Rider = rider;
                    var info = new RidersInfoMessage();
                    info.Riders.Add(rider);
                    SendToRoom(member, MessageType.RidersInfo, info, DeliveryMethod.ReliableOrdered);
                    break;
                case MessageType.RidersInfoRequest:
                    var request = serializer.DeserializeBody<RidersInfoRequestMessage>(reader, member.Version);
                    var known = new RidersInfoMessage();
                    foreach (var id in request.PeersIds.Distinct())
                    {
                        if (!members.TryGetValue(id, out var asked) || !asked.Room.Equals(member.Room))
                            continue;
                        if (asked.Rider != null)
                            known.Riders.Add(asked.Rider);
                        else if (!asked.WatchMode)
                            Send(asked, MessageType.RidersInfoRequest, new RidersInfoRequestMessage(), DeliveryMethod.ReliableUnordered);
                    }
                    if (known.Riders.Count > 0)
                        Send(member, MessageType.RidersInfo, known, DeliveryMethod.ReliableUnordered);
                    break;
                case MessageType.RidersRuntimeData:
                    var data = serializer.DeserializeBody<RidersRuntimeDataMessage>(reader, member.Version);
                    foreach (var record in data.RidersData)
                        record.Id = peer.Id;
                    SendToRoom(member, MessageType.RidersRuntimeData, data, DeliveryMethod.Sequenced);
                    break;
                case MessageType.SplitResults:
                    var results = serializer.DeserializeBody<SplitResultsMessage>(reader, member.Version);
                    if (!splits.TryGetValue((member.Room, results.Index), out var split))
                        splits[(member.Room, results.Index)] = split = new Dictionary<int, SplitResult>();
                    foreach (var result in results.Results)
                    {
                        result.PeerId = peer.Id;
                        split[peer.Id] = result;
                    }
                    SendToRoom(member, MessageType.SplitResults, results, DeliveryMethod.ReliableUnordered);
                    break;
                case MessageType.SplitResultsRequest:
                    var index = serializer.DeserializeBody<SplitResultsRequestMesage>(reader, member.Version).Index;
                    var answer = new SplitResultsMessage { Index = index };
                    if (splits.TryGetValue((member.Room, index), out var held))
                        answer.Results.AddRange(held.Values);
                    Send(member, MessageType.SplitResults, answer, DeliveryMethod.ReliableUnordered);
                    break;
                case MessageType.KudosData:
                    var kudos = serializer.DeserializeBody<KudosDataMessage>(reader, member.Version);
                    kudos.PeerId = peer.Id;
                    SendToRoom(member, MessageType.KudosData, kudos, DeliveryMethod.ReliableOrdered);
                    break;
            }
        }

        private void Join(NetPeer peer, NetDataReader reader)
        {
            var version = reader.PeekUInt();
            if (version < Config.ProtocolVersion)
            {
                Refuse(peer, ConnectRefusedReason.OldClient, $"protocol {version}, the relay speaks {Config.ProtocolVersion}");
                return;
            }
            var request = serializer.DeserializeBody<ConnectRequestMessage>(reader, version);
            members[peer.Id] = new Member
            {
                Peer = peer, Version = version, Room = request.RoomId, SessionId = request.SessionId, WatchMode = request.WatchMode
            };
            log($"relay: peer {peer.Id} ({request.AppId}, session {request.SessionId}{(request.WatchMode ? ", watching" : "")}) joined room {Describe(request.RoomId)}");
        }

        private void Leave(NetPeer peer, string reason)
        {
            if (members.Remove(peer.Id, out var member))
                log($"relay: peer {peer.Id}{(member.Rider == null ? "" : " (" + member.Rider.FirebaseUid + ")")} left room {Describe(member.Room)}: {reason}");
        }

        private void Refuse(NetPeer peer, ConnectRefusedReason reason, string why)
        {
            members.Remove(peer.Id);
            log($"relay: peer {peer.Id} refused, {reason}: {why}");
            peer.Disconnect(serializer.Serialize(MessageType.ConnectRefused, new ConnectRefusedMessage { Reason = reason }, Config.ProtocolVersion));
        }

        private void SendToRoom(Member sender, MessageType type, IMPNetSerializable body, DeliveryMethod method)
        {
            foreach (var member in members.Values.Where(m => m != sender && m.Room.Equals(sender.Room)).ToList())
                Send(member, type, body, method);
        }

        private void Send(Member member, MessageType type, IMPNetSerializable body, DeliveryMethod method) =>
            member.Peer.Send(serializer.Serialize(type, body, member.Version), method);

        private static string Describe(RoomId room)
        {
            var writer = new NetDataWriter();
            room.Serialize(writer, Config.ProtocolVersion);
            var reader = new NetDataReader(writer);
            var route = reader.GetInt();
            var session = reader.GetGuid();
            return session == Guid.Empty ? $"route {route}" : $"event session {session} on route {route}";
        }

        private sealed class Member
        {
            public NetPeer Peer;
            public uint Version;
            public RoomId Room;
            public string SessionId;
            public bool WatchMode;
            public RiderInfo Rider;
        }
    }
}
