/*
 * Checks the basic client's connection rules. The state container must raise events only on real
 * changes, and only some disconnect reasons may leave room for a reconnect. A server refusal must
 * map to a disconnect reason and, for a redirect, a new endpoint. The rider info buffer must not
 * follow a direct send with an empty timed one.
 */
using System.Collections.Generic;
using MPCommon.Buffer;
using MPCommon.Clients.Basic;
using MPCommon.Messages;
using MPCommon.Model;
using Xunit;

namespace Sydenor.Tests.Multiplayer
{
    public class ConnectionRulesTests
    {
        [Fact]
        public void State_container_raises_only_real_changes_and_clears_the_reason_on_leaving_disconnected()
        {
            var state = new BasicStateContainer();
            var events = new List<(ConnectionStateType, DisconnectedReasonType)>();
            state.ConnectionStateChanged += (_, e) => events.Add((e.ConnectionState, e.DisconnectedReason));

            // Repeating the same state or reason raises nothing, but a different reason while
            // disconnected raises again. Moving to Connected reports the reason None.
            state.SetNewConnectionState(ConnectionStateType.Connecting);
            state.SetNewConnectionState(ConnectionStateType.Connecting);
            state.SetDisconnectionState(DisconnectedReasonType.ByNetwork);
            state.SetDisconnectionState(DisconnectedReasonType.ByNetwork);
            state.SetDisconnectionState(DisconnectedReasonType.Banned);
            state.SetNewConnectionState(ConnectionStateType.Connected);

            Assert.Equal(new[]
            {
                (ConnectionStateType.Connecting, DisconnectedReasonType.None),
                (ConnectionStateType.Disconnected, DisconnectedReasonType.ByNetwork),
                (ConnectionStateType.Disconnected, DisconnectedReasonType.Banned),
                (ConnectionStateType.Connected, DisconnectedReasonType.None),
            }, events);
        }

        [Theory]
        [InlineData(DisconnectedReasonType.ByNetwork, false)]
        [InlineData(DisconnectedReasonType.Redirect, false)]
        [InlineData(DisconnectedReasonType.ByClient, true)]
        [InlineData(DisconnectedReasonType.ServerRefusedOldClient, true)]
        public void Only_network_drops_and_redirects_leave_room_for_a_reconnect(DisconnectedReasonType reason, bool total)
        {
            var state = new BasicStateContainer();
            state.SetNewConnectionState(ConnectionStateType.Connected);
            state.SetDisconnectionState(reason);

            Assert.Equal(total, state.IsTotalDisconnected);
        }

        /// <summary>
        /// A redirect with host and port becomes the endpoint as given, and a bare host gets port
        /// 14325 appended. Empty redirect data or the unknown reason 99 fall back to ByNetwork and
        /// keep the old endpoint.
        /// </summary>
        [Theory]
        [InlineData(ConnectRefusedReason.OldClient, null, DisconnectedReasonType.ServerRefusedOldClient, "old:1")]
        [InlineData(ConnectRefusedReason.Banned, null, DisconnectedReasonType.Banned, "old:1")]
        [InlineData(ConnectRefusedReason.RiderAlreadyConnected, null, DisconnectedReasonType.ServerRefusedRiderAlreadyConnected, "old:1")]
        [InlineData(ConnectRefusedReason.ClientInvalidTime, null, DisconnectedReasonType.ServerRefusedInvalidClientTime, "old:1")]
        [InlineData(ConnectRefusedReason.Redirect, "127.0.0.1:5000", DisconnectedReasonType.Redirect, "127.0.0.1:5000")]
        [InlineData(ConnectRefusedReason.Redirect, "127.0.0.1", DisconnectedReasonType.Redirect, "127.0.0.1:14325")]
        [InlineData(ConnectRefusedReason.Redirect, "", DisconnectedReasonType.ByNetwork, "old:1")]
        [InlineData((ConnectRefusedReason)99, null, DisconnectedReasonType.ByNetwork, "old:1")]
        public void Refused_connect_gives_its_disconnect_reason(ConnectRefusedReason reason, string data,
            DisconnectedReasonType expected, string expectedEndpoint)
        {
            var logger = new SilentMpLogger();
            var state = new BasicStateContainer();
            state.SetNewConnectionState(ConnectionStateType.Connected);
            // The endpoint starts as "old:1" so the test can see whether the handler rewrites it.
            var info = new ConnectionInfo { Endpoint = "old:1" };
            var worker = new RecordingWorker();
            // The service and the handler share the same state, info and worker, so the handler's
            // changes can be read back from state and info.
            var service = new RouteMultiplayerClientService(info, logger, null, new MPNetSerializer(), worker,
                new RiderInfoSendingBuffer(System.TimeSpan.FromSeconds(1)), state, false);
            var handler = new RouteMultiplayerMessageHandler(logger, null, state, info, worker, service);

            // The refusal comes in through OnDisconnected, with the refused message as its
            // payload.
            handler.OnDisconnected(new FakeController(), new ConnectRefusedMessage { Reason = reason, Data = data });

            Assert.Equal((ConnectionStateType.Disconnected, expected), (state.State, state.DisconnectedReason));
            Assert.Equal(expectedEndpoint, info.Endpoint);
        }

        [Fact]
        public void Rider_info_sent_directly_before_the_armed_timer_fires_is_not_followed_by_an_empty_send()
        {
            // The buffer sends at most once per 500 ms. The using declaration disposes it, along
            // with its timer, when the test ends.
            using var buffer = new RiderInfoSendingBuffer(System.TimeSpan.FromMilliseconds(500));
            var sent = new List<RiderInfoMessage>();
            buffer.SendRiderInfo += (_, e) => sent.Add(e.Message);
            var first = new RiderInfoMessage();
            var latest = new RiderInfoMessage();
            var now = System.DateTime.UtcNow;

            buffer.Send(first, sendTime: now);
            // This is sent at the same time as the first, within the interval, so per the test
            // name it is held and arms the timer.
            buffer.Send(new RiderInfoMessage(), sendTime: now);
            // A second later the interval has passed, so this goes out directly. The expected list
            // shows the held message is never sent.
            buffer.Send(latest, sendTime: now.AddSeconds(1));
            // Waiting a full second lets the 500 ms timer fire, so any extra send would be
            // recorded before the check.
            System.Threading.Thread.Sleep(1000);

            Assert.Equal(new[] { first, latest }, sent);
        }
    }
}
