/*
 * Sent when a refresh token changes. LoginManager replaces the remembered token only if
 * PreviousRefreshToken matches the one it has stored.
 */
namespace Sydenor.Backend.Auth.Messages
{
    public class RefreshTokenChangedMessage
    {
        public readonly string FirebaseUid;
        public readonly string PreviousRefreshToken;
        public readonly string RefreshToken;

        public RefreshTokenChangedMessage(string firebaseUid, string previousRefreshToken, string refreshToken)
        {
            FirebaseUid = firebaseUid;
            PreviousRefreshToken = previousRefreshToken;
            RefreshToken = refreshToken;
        }
    }
}
