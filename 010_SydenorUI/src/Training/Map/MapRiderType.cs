/*
 * Three map rider categories: the main rider, friends and others.
 */
namespace Sydenor.UI.Training.Map
{
    public enum MapRiderType
    {
        MainRider,
        FriendRider,
        OtherRider
    }
}
