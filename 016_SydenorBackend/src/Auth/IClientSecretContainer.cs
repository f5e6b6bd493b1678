/*
 * Declares access to a client id and a client secret, each returned as a string.
 */
namespace Sydenor.Backend.Auth
{
    public interface IClientSecretContainer
    {
        string GetClientSecret();

        string GetClientId();
    }
}
