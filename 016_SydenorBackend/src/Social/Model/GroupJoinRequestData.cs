/*
 * Turns a group join request contract into an immutable model with a status, type, inviter and
 * timestamps. The user is reduced to the identifier read from the nested User object.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Type = SoldeTia.Bff.Model.Response.GroupJoinRequestType;

namespace Sydenor.Backend.Social.Model {
    public class GroupJoinRequestData {
        public string Id { get; }
        public string GroupId { get; }
        public string UserId { get; }
        public GroupJoinRequestStatus Status { get; }
        public Type Type { get; }
        public string InvitedBy { get; }
        public DateTime CreatedAt { get; }
        /// <summary>
        /// Nullable, so a request that has not been resolved can have no resolution time.
        /// </summary>
        public DateTime? ResolvedAt { get; }

        public GroupJoinRequestData(GroupJoinRequestContractData contractData) {
            if (contractData == null) {
                throw new ArgumentNullException(nameof(contractData));
            }

            Id = contractData.Id;
            GroupId = contractData.GroupId;
            // The contract's User must be non-null here, because the id is read from it without a
            // check.
            UserId = contractData.User.FirebaseUid;
            Status = contractData.Status;
            Type = contractData.Type;
            InvitedBy = contractData.InvitedBy;
            CreatedAt = contractData.CreatedAt;
            ResolvedAt = contractData.ResolvedAt;
        }
    }
}
