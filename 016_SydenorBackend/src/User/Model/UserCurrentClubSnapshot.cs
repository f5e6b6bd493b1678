/*
 * Holds the id, name, tag and logo URL of a user's current club.
 */
namespace Sydenor.Backend.User.Model
{
    public class UserCurrentClubSnapshot
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public string LogoUrl { get; set; }
    }
}
