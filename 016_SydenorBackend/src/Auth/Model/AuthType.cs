/*
 * Login methods: by user ID, or by email and password.
 */
namespace Sydenor.Backend.Auth.Model
{
	public enum AuthType : int
	{
		UserId,
		EmailPass
	}
}
