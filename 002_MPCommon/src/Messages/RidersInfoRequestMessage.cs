/*
 * Carries the peer ids whose profiles are wanted, and can be cleared for reuse.
 */
using System.Collections.Generic;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Asks the server for the profiles of the given peers.
    /// </summary>
    public class RidersInfoRequestMessage : IMPNetSerializable, IRecyclable
    {
        public List<int> PeersIds { get; } = new List<int>();

        public bool HasRiderIds => PeersIds.Count > 0;

        /// <summary>
        /// Duplicates are not filtered; each call adds one entry.
        /// </summary>
        public void AddRiderId(int peerId)
        {
            PeersIds.Add(peerId);
        }

        /// <summary>
        /// Empties the list so the same instance can carry a new request.
        /// </summary>
        public void Recycle()
        {
            PeersIds.Clear();
        }

        public void Serialize(NetDataWriter w, uint version)
        {
            // Ids are plain ints, so no version is passed.
            w.PutCollection(PeersIds);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            r.GetCollection(PeersIds);
        }
    }
}
