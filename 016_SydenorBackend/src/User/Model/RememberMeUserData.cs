/*
 * Serializable record of a user's username, email, names, avatar URL, jersey color and account
 * setup state, deriving from BaseData in the storage layer.
 */
using System;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.User.Model
{
    [Serializable]
    public class RememberMeUserData : BaseData
    {
        public string Username { get; set; }
        public string Email { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string AvatarUrl { get; set; }

        public string JerseyColor { get; set; }
        public bool AccountSet { get; set; }
    }
}
