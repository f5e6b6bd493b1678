/*
 * Message reporting whether loading of mandatory user data succeeded.
 */
namespace Sydenor.Backend.User
{
    public class UserMandatoryDataLoadedMessage
    {
        public UserMandatoryDataLoadedMessage(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }
}
