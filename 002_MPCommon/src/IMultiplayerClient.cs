/*
 * Public entry point of a multiplayer connection: connecting by endpoint text, polling,
 * disconnecting and sending kudos or rider info. It also exposes read-only connection state,
 * latency, MTU and peer id.
 */
using MPCommon.Clients;
using MPCommon.Messages;
using MPCommon.Model;

namespace MPCommon
{
    public interface IMultiplayerClient 
    {
        void Connect(string endPoint);


        IMultiplayerStateContainer State { get; }

        void Poll();

        void Disconnect();

        void SendKudos(KudosType kudosType);
        void SendRidersInfo(bool ordered = false);

        int Latency { get; }

        /// <summary>
        /// MaximumTransmissionUnit
        /// </summary>
        int Mtu { get; }

        int ClientPeerId { get; }

        MultiplayerClientSettings Settings { get; }
    }
}
