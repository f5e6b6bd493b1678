/*
 * Plain data pairing a kudos type with its sender's Firebase UID.
 */
using MPCommon.Messages;

namespace Sydenor.Backend.Kudos
{
    public class KudosReceivedMessage
    {
        public KudosType Type { get; set; }
        public string SenderFirebaseUid { get; set; }
    }
}
