/*
 * Screen address for a friend detail screen whose one address parameter, friend-id, holds the
 * friend's Firebase UID, also kept as a property.
 */
namespace Sydenor.Backend.ContentProvider;

public class FriendDetailScreenAddress : BaseScreenAddress
{
    public const string FriendIdParamName = "friend-id";

    public string FriendFirebaseUid { get; }

    public FriendDetailScreenAddress(string friendFirebaseUid) : base(
        ScreenType.FriendDetailScreen,
        AddressParameters.Builder()
            .Add(FriendIdParamName, friendFirebaseUid)
            .Build()
    )
    {
        FriendFirebaseUid = friendFirebaseUid;
    }
}
