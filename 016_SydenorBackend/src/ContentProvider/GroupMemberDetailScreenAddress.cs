/*
 * Screen address for a group member detail screen. Only the member id becomes an address
 * parameter; ShowStatus and IsOwner live on the instance alone.
 */
namespace Sydenor.Backend.ContentProvider;

public class GroupMemberDetailScreenAddress : BaseScreenAddress
{
    public const string MemberIdParamName = "member-id";

    public string MemberId { get; }
    public bool ShowStatus { get; }
    public bool IsOwner { get; }

    public GroupMemberDetailScreenAddress(
        string memberId,
        bool showStatus,
        bool isOwner
    ) : base(
        ScreenType.GroupMemberDetailScreen,
        AddressParameters.Builder()
            .Add(MemberIdParamName, memberId)
            .Build()
    )
    {
        MemberId = memberId;
        ShowStatus = showStatus;
        IsOwner = isOwner;
    }
}
