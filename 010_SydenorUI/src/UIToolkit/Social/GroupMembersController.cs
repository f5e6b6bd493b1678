/*
 * Builds the data a group-members screen shows, in stages: a page of group members from the social
 * manager, each member's online state from the user profile manager, and then display records that
 * join both with public profiles. Callers chain GetGroupUsersAsync, GetUsersStatusAsync and
 * GetMembersDataAsync, each taking the previous stage's result. GetGroupMemberDetailAsync builds
 * one member's detail record on its own path. On failure or empty input the public async methods
 * log and return null rather than throw, so each stage's result needs a null check. Only the
 * detail method lets an OperationCanceledException escape its catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.Logging;

namespace Sydenor.UI.UIToolkit.Social
{
    public class GroupMembersController
    {
        private readonly IUserProfileManager userProfileManager;
        private readonly SocialManager socialManager;

        /// <summary>
        /// Both managers are resolved from the Caliburn.Micro IoC container here, so the container
        /// must be able to supply them when the controller is created.
        /// </summary>
        public GroupMembersController()
        {
            userProfileManager = IoC.Get<IUserProfileManager>();
            socialManager = IoC.Get<SocialManager>();
        }

        /// <summary>
        /// limit and offset select one page of members. Any exception, cancellation included, is
        /// logged and becomes null, which is the same result as a null reply from the social
        /// manager.
        /// </summary>
        public async Task<List<GroupUserData>> GetGroupUsersAsync(string groupId, int limit, int offset, CancellationToken ct = default)
        {
            try
            {
                List<GroupUserData> groupUsers = await socialManager.GetGroupMembersAsync(groupId, limit, offset, null, ct);
                if (groupUsers == null)
                {
                    Log.Warn("Unable to get group users for group {GroupId}", groupId);
                    return null;
                }

                return groupUsers;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to get group users for group {GroupId} {Cause}", groupId, e.Message);
                return null;
            }
        }

        public async Task<List<(GroupUserData GroupUserData, UserOnlineState UserOnlineState)>> GetUsersStatusAsync(
            List<GroupUserData> groupUsers,
            CancellationToken ct = default)
        {
            try
            {
                if (groupUsers == null || groupUsers.Count == 0)
                {
                    Log.Warn("No group users provided");
                    return null;
                }

                // Reads User.FirebaseUid from every member. A member whose User is null makes this
                // throw, and the catch turns the whole call into null.
                List<string> userIds = groupUsers.Select(m => m.User.FirebaseUid).ToList();
                List<UserStatusData> queryUserStatus = await userProfileManager.GetUsersStatusAsync(userIds, ct);
                if (queryUserStatus == null)
                {
                    Log.Warn("Unable to get users status for group members");
                    return null;
                }

                // ToDictionary throws if the status reply repeats a FirebaseUid, which also ends
                // in null through the catch.
                Dictionary<string, UserStatusData> statusDictionary = queryUserStatus.ToDictionary(s => s.FirebaseUid, s => s);
                List<(GroupUserData, UserOnlineState)> result = new List<(GroupUserData, UserOnlineState)>();

                foreach (GroupUserData groupUser in groupUsers)
                {
                    // The output keeps the input's order and count. A member missing from the
                    // status reply gets Unknown, so 3 members with 2 returned statuses still yield
                    // 3 pairs, one of them Unknown.
                    statusDictionary.TryGetValue(groupUser.User.FirebaseUid, out UserStatusData userStatus);
                    UserOnlineState onlineState = userStatus?.OnlineState ?? UserOnlineState.Unknown;
                    result.Add((groupUser, onlineState));
                }

                return result;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to get group users status {Cause}", e.Message);
                return null;
            }
        }

        public async Task<List<GroupMemberData>> GetMembersDataAsync(List<(GroupUserData GroupUserData, UserOnlineState UserOnlineState)> groupUsersWithStatus, CancellationToken ct = default)
        {
            try
            {
                if (groupUsersWithStatus == null || groupUsersWithStatus.Count == 0)
                {
                    Log.Debug("No group users with status provided");
                    return null;
                }

                List<string> userIds = groupUsersWithStatus.Select(m => m.GroupUserData.User.FirebaseUid).ToList();
                List<IPublicUserProfile> queryUserProfiles = await GetUserProfilesAsync(userIds, ct);
                if (queryUserProfiles == null)
                {
                    Log.Warn("Unable to get user profiles for group members");
                    return null;
                }

                // Unlike the status step, null profiles are dropped and a repeated FirebaseUid
                // keeps its first profile, so duplicates cannot throw here.
                Dictionary<string, IPublicUserProfile> profileDictionary = queryUserProfiles
                    .Where(p => p != null)
                    .GroupBy(p => p.FirebaseUid)
                    .ToDictionary(g => g.Key, g => g.First());

                List<GroupMemberData> memberDataList = new List<GroupMemberData>();
                
                foreach ((GroupUserData groupUser, UserOnlineState onlineState) in groupUsersWithStatus)
                {
                    // A member with no matching profile is skipped, so the list can be shorter
                    // than the input.
                    if (!profileDictionary.TryGetValue(groupUser.User.FirebaseUid, out IPublicUserProfile userProfile))
                    {
                        Log.Warn("User profile not found for group member {UserId}", groupUser.User.FirebaseUid);
                        continue;
                    }

                    // The sixth argument is true whenever a status was found (state not Unknown).
                    // The seventh is true only for the Admin group role.
                    GroupMemberData memberData = new GroupMemberData(
                        groupUser.User.FirebaseUid,
                        userProfile.ProfileImageUrl,
                        userProfile.Username,
                        onlineState,
                        userProfile.CareerLevel,
                        onlineState != UserOnlineState.Unknown,
                        groupUser.UserRole == SoldeTia.Bff.Model.Response.GroupUserRole.Admin
                    );

                    memberDataList.Add(memberData);
                }

                Log.Debug("Retrieved {Count} group members data", memberDataList.Count);
                return memberDataList;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to get group members data {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Fetches status only when showStatus is set, then the profile. A status failure leaves
        /// the state Unknown and goes on, but a missing profile returns null. The detail's status
        /// flag copies showStatus itself, not whether a status was found.
        /// </summary>
        public async Task<GroupMemberDetailData> GetGroupMemberDetailAsync(string userId, bool showStatus, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(userId))
                {
                    Log.Debug("No userId provided");
                    return null;
                }

                // Get member status if showStatus is enabled
                var userIds = new List<string> { userId };

                UserOnlineState onlineState = UserOnlineState.Unknown;
                if (showStatus)
                {
                    List<UserStatusData> queryUserStatus = await userProfileManager.GetUsersStatusAsync(userIds, ct);
                    if (queryUserStatus == null)
                    {
                        Log.Warn("Unable to get user status for group member {UserId}", userId);
                    }
                    else
                    {
                        // Matches on FirebaseUid instead of taking the first entry, and the ?.
                        // skips null entries in the reply.
                        UserStatusData userStatus = queryUserStatus.Find(s => s?.FirebaseUid == userId);
                        if (userStatus == null)
                        {
                            Log.Warn("User status not found for group member {UserId}", userId);
                        }
                        else
                        {
                            onlineState = userStatus.OnlineState;
                        }
                    }
                }

                // Get user profile
                List<IPublicUserProfile> queryUserProfiles = await GetUserProfilesAsync(userIds, ct);
                if (queryUserProfiles == null)
                {
                    Log.Warn("Unable to get user profile for group member {UserId}", userId);
                    return null;
                }

                IPublicUserProfile userProfile = queryUserProfiles.Find(p => p?.FirebaseUid == userId);
                if (userProfile == null)
                {
                    Log.Warn("User profile not found for group member {UserId}", userId);
                    return null;
                }

                // Create detail data object
                GroupMemberDetailData detailData = new GroupMemberDetailData(
                    userId,
                    userProfile.ProfileImageUrl,
                    userProfile.Username,
                    onlineState,
                    userProfile.CareerLevel,
                    showStatus,
                    false,
                    userProfile.UserGender,
                    userProfile.Age,
                    userProfile.CountryCode
                );

                Log.Debug("Retrieved group member detail for {UserId}", userId);
                return detailData;
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that cancellation reaches the caller instead of looking like a null
                // "not found" result.
                throw;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to get group member detail for {UserId} {Cause}", userId, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Counts any state other than Unknown and Offline as online, so Unknown gives false here
        /// even though GetMembersDataAsync treats only Unknown as hidden.
        /// </summary>
        public bool IsUserOnline(UserOnlineState onlineState)
        {
            return onlineState != UserOnlineState.Unknown && 
                   onlineState != UserOnlineState.Offline;
        }

        private async Task<List<IPublicUserProfile>> GetUserProfilesAsync(List<string> userIds, CancellationToken ct)
        {
            try
            {
                // Asks for as many results as there are ids, starting at 0, so one page can hold
                // every requested profile. Errors are logged as warnings and become null, so
                // callers' null checks cover them.
                return await userProfileManager.SearchUser(userIds, userIds.Count, 0, ct);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to get user profiles");
                return null;
            }
        }

        /// <summary>
        /// A static logger shared by all instances.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }
}
