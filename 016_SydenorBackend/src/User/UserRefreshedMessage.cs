/*
 * Message carrying a refreshed user profile in a public read-only field.
 */
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.User
{
    public class UserRefreshedMessage
    {
        public readonly IUserProfile User;

        public UserRefreshedMessage(IUserProfile user)
        {
            this.User = user;
        }
    }
}
