/*
 * Reply to the email check. LoginManager returns the negation of Available.
 */
using System;

namespace Sydenor.Backend.Auth.Model
{
    [Serializable]
    public class UserEmailCheckApiResponse
    {
        public bool Available { get; set; }
    }
}
