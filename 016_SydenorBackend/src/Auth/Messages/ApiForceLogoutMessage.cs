/*
 * Immutable message holding a user uid and an invalid-client flag, both set once in the
 * constructor.
 */
namespace Sydenor.Backend.Auth.Messages
{
    public class ApiForceLogoutMessage
    {
        public readonly string FirebaseUid;
        public readonly bool InvalidClient;

        public ApiForceLogoutMessage(string firebaseUid, bool invalidClient)
        {
            InvalidClient = invalidClient;
            FirebaseUid = firebaseUid;
        }
    }
}
