/*
 * Turns incoming kudos messages into KudosReceived events, resolving the sender's peer id to a
 * Firebase uid through the supplied mapper.
 */
using System;
using MPCommon.Messages;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Basic
{
    public class BasicKudosDataAdapter : IKudosDataAdapter
    {
        public event Action<KudosReceivedMessage> KudosReceived;
        
        /// <summary>
        /// A message from a peer the mapper cannot resolve is dropped without an event.
        /// </summary>
        public void ReceiveKudos(KudosDataMessage msg, IPeerToFirebaseMapper peerToFirebaseMapper)
        {
            if (peerToFirebaseMapper.TryGetFirebaseUidByPeerId(msg.PeerId, out var senderFirebaseUid))
            {
                OnKudosReceived(new KudosReceivedMessage
                {
                    Type =  msg.Type,
                    SenderFirebaseUid = senderFirebaseUid
                });
            }
        }

        private void OnKudosReceived(KudosReceivedMessage msg)
        {
            KudosReceived?.Invoke(msg);
        }

        public void Dispose()
        {
        }
    }
}
