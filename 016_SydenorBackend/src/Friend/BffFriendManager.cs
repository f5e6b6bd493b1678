/*
 * Wraps the friends client for sending, accepting and rejecting friend requests, loading friends
 * page by page, and reading online/offline friend counts. The counts live in friendsCountData with
 * their fetch time in countsUpdated, both guarded by friendsCountLock. GetFriendsCountsAsync
 * refetches them only when they are an hour old. GetAllFriendsAsync recomputes them from a
 * complete list. A friend status message going online or offline shifts the timestamp back by the
 * refresh interval. Send and reject log and rethrow failures; accept, single-friend and
 * request-list loads log and return null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FriendStatusUpdated;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.UserStatus.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Friend
{
    public class BffFriendManager : EventAggregatorSubscriber,
        IFriendManager,
        IHandle<FriendStatusUpdatedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private static readonly TimeSpan LoadingTimeout = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan RefreshCountsInterval = TimeSpan.FromHours(1);

        private readonly IBffFriendsClient client;
        private readonly ICancellationSourceProvider cancellationSourceProvider;

        /// <summary>
        /// Debug logging needs both the friends debug switch in config and the logger's debug
        /// level.
        /// </summary>
        private static bool DebugLog => AppConfig.Debug.DebugFriends && Log.IsDebugEnabled;

        /// <summary>
        /// Guards friendsCountData and countsUpdated as a pair, so a reader never sees counts from
        /// one fetch with the time of another.
        /// </summary>
        private readonly object friendsCountLock = new object();
        private FriendsCountData friendsCountData = new FriendsCountData();
        /// <summary>
        /// MinValue makes the first ShouldFriendsCountsRefresh call true, because the gap to now
        /// far exceeds one hour.
        /// </summary>
        private DateTime countsUpdated = DateTime.MinValue;

        public BffFriendManager(IBffFriendsClient client, ICancellationSourceProvider cancellationSourceProvider,
            IEventAggregator messenger) : base(messenger, true)
        {
            this.client = client;
            this.cancellationSourceProvider = cancellationSourceProvider;
        }

        public async Task<UserInteractionRequestData> SendFriendRequestAsync(string toFirebaseUid,
            CancellationToken ct = default)
        {
            try
            {
                var result = await client.SendFriendRequestAsync(toFirebaseUid, ct).ConfigureAwait(false);
                if (DebugLog)
                {
                    Log.Debug("Friend request sent [ToFirebaseUid: {ToFirebaseUid}, Result: {Result}]",
                        toFirebaseUid, result != null);
                }

                // A null client result stays null instead of being wrapped in
                // UserInteractionRequestData.
                return result != null ? new(result) : null;
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to send friend request [ToFirebaseUid: {ToFirebaseUid}, Error: {ErrorMessage}]",
                    toFirebaseUid, e.Message);
                throw;
            }
        }


        public async Task<FriendData> AcceptFriendRequest(string requestId, CancellationToken ct = default)
        {
            try
            {
                var result = await client.AcceptFriendRequestAsync(requestId, ct).ConfigureAwait(false);
                if (DebugLog)
                {
                    Log.Debug("Friend request accepted [RequestId: {RequestId}, Result: {Result}]",
                        requestId, result != null);
                }

                return new(result);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to accept friend request [RequestId: {RequestId}, Error: {ErrorMessage}]",
                    requestId, e.Message);
                // Unlike send and reject, a failed accept is swallowed, and the caller gets null.
                return null;
            }
        }

        public async Task RejectFriendRequest(string requestId, CancellationToken ct = default)
        {
            try
            {
                await client.RejectFriendRequestAsync(requestId, ct).ConfigureAwait(false);
                if (DebugLog)
                {
                    Log.Debug("Friend request rejected [RequestId: {RequestId}]", requestId);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to reject friend request [RequestId: {RequestId}, Error: {ErrorMessage}]",
                    requestId, e.Message);
                throw;
            }
        }

        public async Task<List<FriendData>> GetAllFriendsAsync(CancellationToken ct = default)
        {
            // The 10-second loading timeout is linked with the caller's token, so whichever
            // cancels first stops the paging loop.
            using var timeoutCancellationSource = cancellationSourceProvider.CreateTimeoutChildUserOperationSource(LoadingTimeout);
            using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutCancellationSource.Token);

            int offset = 0;
            const int pageSize = 50;
            var result = new List<FriendData>();
            var ctTimeout = linkedTokenSource.Token;
            try
            {
                List<FriendData> list = null;
                do
                {
                    list = await GetFriendsPageInternalAsync(offset, pageSize, ctTimeout).ConfigureAwait(false);
                    result.AddRange(list);

                    // Paging stops at the first short page: 120 friends load as 50, 50 and 20 in
                    // three calls. Exactly 100 friends need a third call that returns 0.
                    offset += pageSize;
                } while (list.Count == pageSize && !ctTimeout.IsCancellationRequested);
            }
            catch (OperationCanceledException e)
            {
                // On cancellation the friends gathered so far are returned, and the cached counts
                // are left unchanged.
                Log.Warn(e, "Loading friends list was cancelled");
                return result;
            }

            // A friend with no OnlineState counts as offline. For example, 120 friends with 30 not
            // offline store Online 30 and Offline 90, and the timestamp resets.
            var offlineFriendCount = result.Count(f =>
                (f.OnlineState?.State ?? UserOnlineState.Offline) == UserOnlineState.Offline);
            SetFriendsCount(result.Count - offlineFriendCount, offlineFriendCount);
            return result;
        }

        public async Task<FriendData> GetFriendAsync(string friendUid, CancellationToken ct = default)
        {
            try
            {
                var result = await client.GetFriendAsync(friendUid, ct).ConfigureAwait(false);
                if (DebugLog)
                {
                    Log.Debug("Friend loaded [FriendUid: {FriendUid}, Loaded: {Loaded}]", friendUid,
                        result != null);
                }

                return new(result);
            }
            catch (Exception e)
            {
                // The doubled braces in this interpolated string produce literal {FriendUid} and
                // {ErrorMessage} placeholders, which the logger then fills from the arguments.
                Log.Error(e, $"Failed to load friend [FriendUid: {{FriendUid}}, Error: {{ErrorMessage}}]",
                    friendUid, e.Message);
                return null;
            }
        }

        public async Task<List<FriendData>> GetFriendsPageAsync(int offset = 0, int limit = 10, CancellationToken ct = default)
        {
            // Unlike GetAllFriendsAsync, a single page has no timeout of its own and does not
            // update the cached counts.
            return await GetFriendsPageInternalAsync(offset, limit, ct);
        }

        public async Task<FriendsCountData> GetFriendsCountsAsync(CancellationToken ct = default)
        {
            try
            {
                // The server is queried only when the cached counts are at least
                // RefreshCountsInterval old. Otherwise the cached values are returned.
                if (ShouldFriendsCountsRefresh())
                {
                    var result = await client.GetFriendsCountAsync(ct).ConfigureAwait(false);
                    SetFriendsCount(result.OnlineFriendsCount, result.OfflineFriendsCount);
                }

                lock (friendsCountLock)
                {
                    // A clone is handed out so that callers cannot alter the cached instance.
                    return friendsCountData.Clone();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load friends count [Error: {ErrorMessage}]", e.Message);
                // A failed fetch returns an empty FriendsCountData and leaves the cache and its
                // timestamp as they were, so the next call tries again.
                return new FriendsCountData();
            }
        }

        public async Task<List<UserInteractionRequestData>> GetFriendRequestsListAsync(CancellationToken ct = default)
        {
            try
            {
                const int offset = 0;
                // Only the first 10 friend requests are requested. Any beyond that are not loaded
                // here.
                const int pageSize = 10;
                var result = await client.GetFriendRequestsListAsync(offset, pageSize, ct).ConfigureAwait(false);
                var count = result?.Count ?? 0;
                if (DebugLog)
                {
                    Log.Debug("Friend requests loaded [Count: {Count}, Loaded: {Loaded}]", count, result != null);
                }

                return result?.Select(r => new UserInteractionRequestData(r)).ToList() ?? new();
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load friend requests [Error: {ErrorMessage}]", e.Message);
                return new();
            }
        }

        private bool ShouldFriendsCountsRefresh()
        {
            lock (friendsCountLock)
            {
                return DateTime.Now - countsUpdated >= RefreshCountsInterval;
            }
        }

        private void SetFriendsCount(int onlineCount, int offlineCount)
        {
            lock (friendsCountLock)
            {
                // The counts and their timestamp are replaced together under the lock. The counts
                // are a new instance, not an in-place update.
                friendsCountData = new FriendsCountData
                {
                    Offline = offlineCount,
                    Online = onlineCount,
                };
                countsUpdated = DateTime.Now;
            }

            if (DebugLog)
            {
                Log.Debug("New friends counts set [Online: {OnlineCount}, Offline: {OfflineCount}]",
                    onlineCount, offlineCount);
            }
        }

        private async Task<List<FriendData>> GetFriendsPageInternalAsync(int offset, int limit, CancellationToken ct)
        {
            if (DebugLog)
            {
                Log.Debug("Loading friends page list [Offset: {Offset}, Limit: {Limit}]", offset, limit);
            }
            // Each client item becomes a FriendData, and the result is materialized into a list.
            var result = (await client.GetFriendsAsync(offset, limit, ct).ConfigureAwait(false))
                .Select(c => new FriendData(c))
                .Where(d => d != null)
                .ToList();
            if (DebugLog)
            {
                Log.Debug("Friends page list loaded [Offset: {Offset}, Limit: {Limit}, Count: {Count}]",
                    offset, limit, result.Count);
            }
            return result;
        }

        public void Handle(FriendStatusUpdatedMessage message)
        {
            // Only online/offline transitions change the counts, so only those age the cache. The
            // UI message is published for every status.
            if (message.Status == UserStatusType.Online || message.Status == UserStatusType.Offline)
            {
                countsUpdated = countsUpdated.SafeSubtract(RefreshCountsInterval);
            }

            messenger.PublishOnUIThread(new FriendStatusUpdateUIMessage(message));
        }
    }
}
