/*
 * Runs the login session. It logs in by password, custom token, Firebase UID or as the last logged
 * user, and each of these returns the user profile. It also lists remembered users, removes them
 * by UID and checks an email.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Auth
{
    public interface ILoginManager
    {
        bool IsLogged { get; }
        string LoggedUserFirebaseUid { get; }

        Task<IUserProfile> LoginLastLoggedUser();

        Task<IUserProfile> LoginUserByFirebaseUid(string firebaseUid);

        Task<IUserProfile> LoginByPassword(string email, string password, bool rememberMe);
        
        Task<IUserProfile> LoginByCustomToken(string customToken);

        void Logout();

        IReadOnlyList<RememberMeUserData> GetRememberedUsers();

        void RemoveRememberMe(string firebaseUid);

        Task<bool> CheckUserEmailAsync(string email);
    }
}
