/*
 * Test doubles for the multiplayer client: a logger that drops every message, a route worker that
 * supplies fixed rider data and records what it is sent, and a network controller with fixed
 * properties and send methods that do nothing. The worker links the client to the test. The client
 * fills its outgoing rider messages from the worker and hands incoming runtime data to it,
 * together with an info request to fill.
 */
using System;
using System.Collections.Generic;
using LiteNetLib;
using MPCommon;
using MPCommon.Clients;
using MPCommon.Loggers;
using MPCommon.Messages;

namespace Sydenor.Tests.Multiplayer
{
    /// <summary>
    /// Every log method is a no-op, and DebugEnabled and TraceEnabled report false, so no message
    /// is ever formatted or written.
    /// </summary>
    internal class SilentMpLogger : IMpLogger
    {
        public bool DebugEnabled => false;
        public bool TraceEnabled => false;
        public void WriteNet(NetLogLevel level, string str, params object[] args) { }
        public void Info(string message) { }
        public void Info(string message, params object[] args) { }
        public void Debug(string message) { }
        public void Debug(string message, params object[] args) { }
        public void Error(string message) { }
        public void Error(string message, params object[] args) { }
        public void Error(Exception ex, string message) { }
        public void Error(Exception ex, string message, params object[] args) { }
        public void Trace(string message) { }
        public void Trace(string message, params object[] args) { }
        public void Warn(string message) { }
        public void Warn(string message, params object[] args) { }
    }

    /// <summary>
    /// Supplies one own runtime record and asks for the info of every unknown rider it is sent.
    /// </summary>
    internal class RecordingWorker : IRouteClientWorker
    {
        public ConnectionLimitationStatus ConnectionLimitation => ConnectionLimitationStatus.NoLimitation;
        /// <summary>
        /// This is the room for route 42. The multiplayer test compares the connect request's
        /// RoomId with this value.
        /// </summary>
        public RoomId RoomId { get; set; } = RoomId.RoomForRoute(42);
        public string Uid { get; set; } = "me";
        /// <summary>
        /// Holds every RiderRuntimeData passed to UpdateRidersRuntimeData, in arrival order, for
        /// the tests to inspect.
        /// </summary>
        public readonly List<RiderRuntimeData> Received = new List<RiderRuntimeData>();

        /// <summary>
        /// The multiplayer test reads FirebaseUid back from the RiderInfoMessage the server
        /// receives and expects "me".
        /// </summary>
        public void FillRiderInfo(RiderInfoMessage msg) =>
            msg.Rider = new RiderInfo { FirebaseUid = Uid, Username = "Me", AvatarInfo = new RiderAvatarInfo() };

        /// <summary>
        /// Adds exactly one record and leaves its Id unset. The client test expects Power 200 on
        /// the sent record and an Id equal to the client's peer id.
        /// </summary>
        public void FillRidersRuntimeData(RidersRuntimeDataMessage msg) =>
            msg.RidersData.Add(new RiderRuntimeData { Distance = 100, Speed = 8, Power = 200, Cadence = 90, Status = RiderStatus.Running });

        public void UpdateRidersInfo(RidersInfoMessage msg) { }

        /// <summary>
        /// Asks for the info of every rider in the message without checking whether it is already
        /// known, so each incoming id is passed to AddRiderId. For a single record with Id 77, the
        /// request the client sends holds 77.
        /// </summary>
        public void UpdateRidersRuntimeData(RidersRuntimeDataMessage msg, RidersInfoRequestMessage infoRequestMsg)
        {
            foreach (var data in msg.RidersData)
            {
                Received.Add(data);
                infoRequestMsg.AddRiderId(data.Id);
            }
        }

        public void ReceiveKudos(KudosDataMessage msg) { }
        public void UpdateLatency(int latency) { }
    }

    /// <summary>
    /// Each property returns a fixed answer: connected, latency 0, peer id 7, MTU 1024, and a
    /// one-second rider info timeout. The send and disconnect methods do nothing, so nothing
    /// reaches the network.
    /// </summary>
    internal class FakeController : INetClientController
    {
        public string Address => "127.0.0.1";
        public TimeOutDecision SendRiderInfoTimeout { get; } = new TimeOutDecision(TimeSpan.FromSeconds(1));
        public bool IsConnected => true;
        public int Latency => 0;
        public uint LocalPort => 0;
        public int PeerId => 7;
        public int Mtu => 1024;
        public void SendConnectionRequest(MPNetSerializer serializer, ConnectRequestMessage msg, uint protocolVersion) { }
        public void Disconnect() { }
        public void SendRidersInfoRequest(MPNetSerializer serializer, RidersInfoRequestMessage reqMsg, uint protocolVersion) { }
        public void SendSplitResult(MPNetSerializer serializer, SplitResultsMessage splitResultsMessage, uint protocolVersion) { }
        public void SendSplitResultRequest(MPNetSerializer serializer, SplitResultsRequestMesage msg, uint protocolVersion) { }
        public void SendKudos(MPNetSerializer serializer, KudosDataMessage msg, uint protocolVersion) { }
        public void SendRuntimeData(MPNetSerializer serializer, RidersRuntimeDataMessage msg, uint protocolVersion) { }
        public void SendRiderInfo(MPNetSerializer serializer, RiderInfoMessage msg, bool ordered, uint protocolVersion) { }
    }
}
