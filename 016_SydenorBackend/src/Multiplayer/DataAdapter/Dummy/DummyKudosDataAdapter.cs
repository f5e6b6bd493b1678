/*
 * Kudos adapter that ignores every incoming message, so KudosReceived never fires.
 */
using System;
using MPCommon.Messages;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Dummy
{
    public class DummyKudosDataAdapter : IKudosDataAdapter
    {
        public event Action<KudosReceivedMessage> KudosReceived;
        
        public void ReceiveKudos(KudosDataMessage msg, IPeerToFirebaseMapper peerToFirebaseMapper)
        {
        }

        public void Dispose()
        {
        }
    }
}
