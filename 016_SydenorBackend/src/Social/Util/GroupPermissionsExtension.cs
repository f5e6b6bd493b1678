/*
 * Maps a group-permission denial code string to GroupPermissionDenialReason through a fixed lookup
 * table. Null, empty and unrecognised codes all yield NotApplicable, so a missing reason cannot be
 * told apart from an unknown one.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Social.Util
{
    public static class GroupPermissionsExtension
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "club_full" is not found. A new enum
        /// value can be reached only after a matching entry is added here.
        /// </summary>
        private static readonly Dictionary<string, GroupPermissionDenialReason> DenialReasons = new()
        {
            { "ALREADY_OWNS_CLUB", GroupPermissionDenialReason.AlreadyOwnsClub },
            { "ALREADY_OWNS_COMMUNITY", GroupPermissionDenialReason.AlreadyOwnsCommunity },
            { "ALREADY_IN_CLUB", GroupPermissionDenialReason.AlreadyInClub },
            { "ALREADY_MEMBER", GroupPermissionDenialReason.AlreadyMember },
            { "NOT_MEMBER", GroupPermissionDenialReason.NotMember },
            { "NOT_OWNER", GroupPermissionDenialReason.NotOwner },
            { "INSUFFICIENT_ROLE", GroupPermissionDenialReason.InsufficientRole },
            { "OWNER_MUST_TRANSFER", GroupPermissionDenialReason.OwnerMustTransfer },
            { "CLUB_FULL", GroupPermissionDenialReason.ClubFull },
            { "INVITE_REQUIRED", GroupPermissionDenialReason.InviteRequired },
            { "MAX_REQUESTS_REACHED", GroupPermissionDenialReason.MaxRequestsReached },
            { "PENDING_REQUEST", GroupPermissionDenialReason.PendingRequest },
            { "SOFT_BLACKLISTED", GroupPermissionDenialReason.SoftBlacklisted },
            { "HARD_BLACKLISTED", GroupPermissionDenialReason.HardBlacklisted },
            { "INSUFFICIENT_BALANCE", GroupPermissionDenialReason.InsufficientBalance },
            { "INSUFFICIENT_LEVEL", GroupPermissionDenialReason.InsufficientLevel },
            { "GLOBALLY_BLACKLISTED", GroupPermissionDenialReason.GloballyBlacklisted },
            { "CLUB_BLACKLISTED", GroupPermissionDenialReason.ClubBlacklisted },
        };
        /// <summary>
        /// Extension on string: "CLUB_FULL".ToGroupPermissionDenialReason() gives ClubFull.
        /// </summary>
        public static GroupPermissionDenialReason ToGroupPermissionDenialReason(this string reason)
        {
            // Returning early keeps a null key away from TryGetValue, which throws
            // ArgumentNullException for one.
            if (string.IsNullOrEmpty(reason))
                return GroupPermissionDenialReason.NotApplicable;

            if (DenialReasons.TryGetValue(reason, out var denialReason))
                return denialReason;
            
            return GroupPermissionDenialReason.NotApplicable;
        }
    }
}
