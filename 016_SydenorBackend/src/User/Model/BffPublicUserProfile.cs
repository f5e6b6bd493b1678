/*
 * Holds the publicly visible part of a user profile: identity, image, gender, optional age,
 * country, current club and career level. Unlike BffUserProfile it carries no email, real names or
 * training metrics.
 */
using Sydenor.Backend.Career;

namespace Sydenor.Backend.User.Model
{
    public class BffPublicUserProfile : IPublicUserProfile
    {
        // identity
        public string FirebaseUid { get; set; }
        // identity
        public string Username { get; set; }

        // content
        public string ProfileImageUrl { get; set; }

        public UserGender UserGender { get; set; }
        public int? Age { get; set; }

        public string CountryCode { get; set; }

        public UserCurrentClubSnapshot Club { get; set; }
        public CareerSubLevelData CareerLevel { get; set; }
    }
}
