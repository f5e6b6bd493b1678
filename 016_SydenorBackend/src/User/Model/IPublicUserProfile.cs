/*
 * Defines the read-only view of another rider returned by searches and uid lookups. Unlike
 * IUserProfile, it exposes no email, names, birth date, weight or FTP. Age is nullable.
 */
using Sydenor.Backend.Career;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.User.Model {
    
    public interface IPublicUserProfile {

        string FirebaseUid { get; }
        
        string Username { get; }

        string ProfileImageUrl { get; }

        UserGender UserGender { get; }
    
        int? Age { get; }

        string CountryCode { get; }
    
        UserCurrentClubSnapshot Club { get; }
            
        CareerSubLevelData CareerLevel { get; }
    }
}
