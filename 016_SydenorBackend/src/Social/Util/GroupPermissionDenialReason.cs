/*
 * Lists the reasons a group membership or ownership action can be refused, as plain values that
 * callers can branch on or report.
 */
namespace Sydenor.Backend.Social.Util
{
    public enum GroupPermissionDenialReason
    {
        /// <summary>
        /// Unknown is the first member, so it is the zero default of an unset field. Every member
        /// takes its number from its position, so reordering or inserting members renumbers the
        /// later ones.
        /// </summary>
        Unknown,
        AlreadyOwnsClub,
        AlreadyOwnsCommunity,
        AlreadyInClub,
        AlreadyMember,
        NotMember,
        NotOwner,
        InsufficientRole,
        OwnerMustTransfer,
        ClubFull,
        InviteRequired,
        MaxRequestsReached,
        PendingRequest,
        SoftBlacklisted,
        HardBlacklisted,
        InsufficientBalance,
        InsufficientLevel,
        GloballyBlacklisted,
        ClubBlacklisted,
        NotApplicable,
        AlreadyMemberOfAnotherGroup,
        PendingRequestExists,
        GroupMemberLimit,
        TooManyRequests,
        UserBanned,
        UserBlacklisted
    }
}
