/*
 * Represents one user's membership in a group. The user contract is mapped to a public profile,
 * and the role and join time are kept.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;

namespace Sydenor.Backend.Social.Model {
    public class GroupUserData {
        public IPublicUserProfile User { get; }
        public GroupUserRole UserRole { get; }

        public DateTime JoinedAt { get; }

        public GroupUserData(GroupUserContractData contract) {
            if (contract == null) {
                throw new ArgumentNullException(nameof(contract));
            }

            // The contract's User is converted without a null check, so it must be present.
            User = contract.User.ToUserPublicProfile();
            UserRole = contract.UserRole;
            JoinedAt = contract.JoinedAt;
        }
    }
}
