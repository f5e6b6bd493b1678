/*
 * Exception for failures while initializing a user profile, with an optional inner exception
 * holding the underlying cause.
 */
using System;

namespace Sydenor.Backend.User
{
    public class UserProfileInitializationException : Exception
    {
        public UserProfileInitializationException(string message)
            : base(message)
        {
        }

        public UserProfileInitializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
