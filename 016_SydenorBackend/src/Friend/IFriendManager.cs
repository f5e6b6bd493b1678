/*
 * Asynchronous friend operations, each cancellable through an optional token: listing all friends,
 * one friend or a page of them, counting them, and sending, accepting, rejecting and listing
 * friend requests.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Friend.Model;

namespace Sydenor.Backend.Friend
{
    public interface IFriendManager
    {
        /// <summary>
        /// Used as the default limit of GetFriendsPageAsync. A const used as a default parameter is
        /// compiled into each caller, so changing it needs those callers rebuilt.
        /// </summary>
        public const int DefaultPageSize = 10;
        
        Task<List<FriendData>> GetAllFriendsAsync(CancellationToken ct = default);

        Task<FriendData> GetFriendAsync(string friendUid, CancellationToken ct = default);

        Task<List<FriendData>> GetFriendsPageAsync(int offset = 0, int limit = DefaultPageSize, CancellationToken ct = default);

        Task<FriendsCountData> GetFriendsCountsAsync(CancellationToken ct = default);

        Task<UserInteractionRequestData> SendFriendRequestAsync(string toFirebaseUid, CancellationToken ct = default);

        Task<FriendData> AcceptFriendRequest(string requestId, CancellationToken ct = default);

        Task RejectFriendRequest(string requestId, CancellationToken ct = default);

        Task<List<UserInteractionRequestData>> GetFriendRequestsListAsync(CancellationToken ct = default);
    }
}
