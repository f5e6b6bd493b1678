/*
 * Collects twelve group permission verdicts from a contract, one for each action such as joining,
 * posting, moderating and deleting the group. Each one becomes its own GroupPermissionEntryData
 * holding the contract's Allowed flag and Reason. Adding a permission takes a new property here
 * and a matching assignment in the constructor.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class GroupPermissionsData {
        public GroupPermissionEntryData CanJoin { get; }
        public GroupPermissionEntryData CanLeave { get; }
        public GroupPermissionEntryData CanPost { get; }
        public GroupPermissionEntryData CanComment { get; }
        public GroupPermissionEntryData CanDeletePost { get; }
        public GroupPermissionEntryData CanDeleteOwnPost { get; }
        public GroupPermissionEntryData CanManageMembers { get; }
        public GroupPermissionEntryData CanUpdateGroup { get; }
        public GroupPermissionEntryData CanTransferOwnership { get; }
        public GroupPermissionEntryData CanManageBlacklist { get; }
        public GroupPermissionEntryData CanPinPost { get; }
        public GroupPermissionEntryData CanDeleteGroup { get; }

        /// <summary>
        /// Only the contract itself is null-checked. All twelve nested entries must be non-null,
        /// because each one is read directly for Allowed and Reason and a missing one throws
        /// NullReferenceException partway through construction.
        /// </summary>
        public GroupPermissionsData(GroupPermissionsContractData contract) {
            if (contract == null) {
                throw new ArgumentNullException(nameof(contract));
            }

            // A fresh entry object is built for each permission, so this model shares no objects
            // with the contract.
            CanJoin = new GroupPermissionEntryData(contract.CanJoin.Allowed, contract.CanJoin.Reason);
            CanLeave = new GroupPermissionEntryData(contract.CanLeave.Allowed, contract.CanLeave.Reason);
            CanPost = new GroupPermissionEntryData(contract.CanPost.Allowed, contract.CanPost.Reason);
            CanComment = new GroupPermissionEntryData(contract.CanComment.Allowed, contract.CanComment.Reason);
            CanDeletePost = new GroupPermissionEntryData(contract.CanDeletePost.Allowed, contract.CanDeletePost.Reason);
            CanDeleteOwnPost = new GroupPermissionEntryData(contract.CanDeleteOwnPost.Allowed, contract.CanDeleteOwnPost.Reason);
            CanManageMembers = new GroupPermissionEntryData(contract.CanManageMembers.Allowed, contract.CanManageMembers.Reason);
            CanUpdateGroup = new GroupPermissionEntryData(contract.CanUpdateGroup.Allowed, contract.CanUpdateGroup.Reason);
            CanTransferOwnership = new GroupPermissionEntryData(contract.CanTransferOwnership.Allowed, contract.CanTransferOwnership.Reason);
            CanManageBlacklist = new GroupPermissionEntryData(contract.CanManageBlacklist.Allowed, contract.CanManageBlacklist.Reason);
            CanPinPost = new GroupPermissionEntryData(contract.CanPinPost.Allowed, contract.CanPinPost.Reason);
            CanDeleteGroup = new GroupPermissionEntryData(contract.CanDeleteGroup.Allowed, contract.CanDeleteGroup.Reason);
        }
    }
}
