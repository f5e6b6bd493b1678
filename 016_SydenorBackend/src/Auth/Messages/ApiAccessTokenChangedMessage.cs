/*
 * Message carrying a Firebase UID together with the access token now paired with it.
 */
namespace Sydenor.Backend.Auth.Messages;

public class ApiAccessTokenChangedMessage
{
	public readonly string FirebaseUid;
	public readonly string AccessToken;

	public ApiAccessTokenChangedMessage(string firebaseUid, string accessToken)
	{
		FirebaseUid = firebaseUid;
		AccessToken = accessToken;
	}
}
