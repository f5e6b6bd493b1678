/*
 * Container ids for the friends screen's online, offline and empty-state areas; each value is
 * exactly its constant's name.
 */
namespace Sydenor.Backend.Friend.Content
{
    public static class FriendsContent
    {
        public const string OnlineFriendsGridContainerId = "OnlineFriendsGridContainerId";

        public const string OfflineFriendsGridContainerId = "OfflineFriendsGridContainerId";
        
        public const string NoFriendsContainerId = "NoFriendsContainerId";
    }
}
