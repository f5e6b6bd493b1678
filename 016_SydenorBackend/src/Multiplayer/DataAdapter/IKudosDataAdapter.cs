/*
 * Turns incoming kudos messages into KudosReceived events; the peer-to-uid mapper is passed in
 * with each call.
 */
#nullable enable
using System;
using MPCommon.Messages;
using Sydenor.Backend.Kudos;

namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    public interface IKudosDataAdapter : IDataAdapter, IDisposable
    {
        event Action<KudosReceivedMessage> KudosReceived;
        void ReceiveKudos(KudosDataMessage msg, IPeerToFirebaseMapper peerToFirebaseMapper);
    }
}
