/*
 * Immutable notice of a banned user: Firebase uid, user name, and whether it is the main rider.
 */
namespace Sydenor.Backend.Multiplayer.Message
{
    public class UserBannedMessage
    {
        public string FirebaseUid { get; }
        public string UserName { get; }
        public bool IsMainRider { get; }

        public UserBannedMessage(string firebaseUid, string userName, bool isMainRider)
        {
            FirebaseUid = firebaseUid;
            UserName = userName;
            IsMainRider = isMainRider;
        }
    }
}
