/*
 * Login methods; credentials login is the only member.
 */
namespace Sydenor.UI.Login
{
    public enum LoginType
    {
        CredentialsLogin,
    }
}
