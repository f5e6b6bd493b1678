/*
 * Address for a group members screen. Only the group id becomes an address parameter. GroupType is
 * stored on the instance alone.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Social.Model;

namespace Sydenor.Backend.Social.Content {
    public class GroupMembersScreenAddress : BaseScreenAddress {
        public const string GroupIdParamName = "group-id";

        public string GroupId { get; }
        public GroupType GroupType { get; }

        /// <summary>
        /// Two addresses that differ only in groupType build the same parameter set, because
        /// GroupType is never passed to the base.
        /// </summary>
        public GroupMembersScreenAddress(string groupId, GroupType groupType) : base(ScreenType.GroupMembersScreen,
            AddressParameters.Builder()
                .Add(GroupIdParamName, groupId)
                .Build()) {
            GroupId = groupId;
            GroupType = groupType;
        }

        public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.GroupMembersScreen);
    }
}
