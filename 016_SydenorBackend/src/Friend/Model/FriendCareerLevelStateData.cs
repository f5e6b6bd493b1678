/*
 * Plain holder for a friend's career level: its id, title and badge image URL.
 */
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Friend.Model
{
    public class FriendCareerLevelStateData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string BadgeUrl { get; set; }
    }
}
