/*
 * Keeps the set of muted user ids for ride chat, sends friend requests, and exposes the profile
 * and career managers to callers. UpdateMutedUsers replaces the mute set whole, IsUserMuted reads
 * it and ClearMutedUsers empties it. Every access locks the set itself, so concurrent post
 * handlers see either the old or the new list, never a partial one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Career;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Social.Util
{
    public class ChatUserOptionsController
    {
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        private readonly IFriendManager friendManager;
        private readonly IUserProfileManager userProfileManager;
        private readonly CareerManager careerManager;

        public IUserProfileManager UserProfileManager => userProfileManager;
        public CareerManager CareerManager => careerManager;

        /// <summary>
        /// This set is also the lock object, so it is cleared and refilled in place and not
        /// replaced.
        /// </summary>
        private HashSet<string> mutedUsers = new();

        public ChatUserOptionsController(
            IFriendManager friendManager,
            IUserProfileManager userProfileManager,
            CareerManager careerManager)
        {
            this.friendManager = friendManager;
            this.userProfileManager = userProfileManager;
            this.careerManager = careerManager;
        }

        /// <summary>
        /// Returns the created request, or null on cancellation or any other failure. Only
        /// non-cancellation failures are logged, so a null result does not tell which case
        /// occurred.
        /// </summary>
        public async Task<UserInteractionRequestData> SendFriendRequestAsync(string userId,
            CancellationToken ct = default)
        {
            try
            {
                var request = await friendManager.SendFriendRequestAsync(userId, ct);
                Log.Info("Friend request sent to user {UserId}", userId);
                return request;
            }
            catch (OperationCanceledException) { return null; }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to send friend request to user {UserId}", userId);
                return null;
            }
        }

        public bool IsUserMuted(string userId)
        {
            // A null or empty id counts as not muted, and the lock is not taken.
            if (string.IsNullOrEmpty(userId)) return false;
            lock (mutedUsers)
            {
                return mutedUsers.Contains(userId);
            }
        }

        public void ClearMutedUsers()
        {
            lock (mutedUsers)
            {
                mutedUsers.Clear();
            }
        }

        /// <summary>
        /// Clears and refills inside one lock, so IsUserMuted never sees a half-built set.
        /// Duplicate ids collapse into one entry.
        /// </summary>
        public void UpdateMutedUsers(IEnumerable<string> userIds)
        {
            lock (mutedUsers)
            {
                mutedUsers.Clear();
                foreach (var userId in userIds)
                {
                    mutedUsers.Add(userId);
                }
            }
        }
    }
}
