/*
 * Maps a peer id to a uid; the Try form reports failure through its bool result.
 */
#nullable enable
namespace Sydenor.Backend.Multiplayer
{
    public interface IPeerToFirebaseMapper
    {
        string GetFirebaseUidByPeerId(int peerId);

        bool TryGetFirebaseUidByPeerId(int peerId, out string? firebaseUid);
    }
}
