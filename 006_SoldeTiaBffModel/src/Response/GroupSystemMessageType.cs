/*
 * Group system message kinds: club challenge events take 1 to 5, a member joining takes 6 and
 * leaving takes 7.
 */
namespace SoldeTia.Bff.Model.Response
{
    public enum GroupSystemMessageType
    {
        Unknown = 0,
        ClubChallengeItemLocked = 1,
        ClubChallengeItemCompleted = 2,
        ClubChallengeQualified = 3,
        ClubChallengeAllItemsLocked = 4,
        ClubChallengeCompleted = 5,
        GroupMemberJoined = 6,
        GroupMemberLeft = 7
    }
}
