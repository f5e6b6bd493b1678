/*
 * Message carrying the user profile whose data changed.
 */
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.User
{
    public class UserDataChangedMessage
    {
        public IUserProfile Data { get; }

        public UserDataChangedMessage(IUserProfile data)
        {
            Data = data;
        }
    }
}
