/*
 * A plain part model that carries a title. WithChangedPart turns it into an AvatarPart and drops
 * both Title and Locked.
 */
namespace Sydenor.Backend.Avatar.Model
{
    public class UserAvatarPartItem
    {
        public string Id { get; set; }
        public string Color { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public bool Locked { get; set; }
    }
}
