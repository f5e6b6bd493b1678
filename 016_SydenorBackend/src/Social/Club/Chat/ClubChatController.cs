using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using UnityEngine;

namespace Sydenor.Backend.Social.Club.Chat
{
    /// <summary>
    /// The chat of the user's club: its messages (oldest first), the unread count and the
    /// server-event group of the club, through which new messages are announced.
    /// </summary>
    public class ClubChatController : IHandle<ClubMessageboardNotificationMessageData>, IDisposable
    {
        /// <summary>
        /// Why a batch of messages is handed on. The second names are the same values under the
        /// names the chat screen uses.
        /// </summary>
        public enum MessageFetchType
        {
            IsFirstPage,
            OlderFound,
            NewerFound,
            TopSwipeReceived = IsFirstPage,
            OnPreviousMessagesLoaded = OlderFound,
            IncomingMessage = NewerFound
        }

        private const int PageSize = 20;
        // As many members as the club's leaderboard and detail widgets load: a club's whole roster.
        private const int ClubMaxMembers = 30;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly SocialManager socialManager;
        private readonly IEventAggregator messenger;
        private readonly IUserProfileManager userProfileManager;
        private readonly ServerEventHub serverEventHub;
        private readonly object messagesLock = new object();
        private readonly SemaphoreSlim loadLock = new SemaphoreSlim(1, 1);

        private List<ClubChatMessageViewModel> messages = new List<ClubChatMessageViewModel>();
        private string olderPageCursor;
        private bool chatOpen;
        private bool disposed;

        public event Action<IReadOnlyList<ClubChatMessageViewModel>, MessageFetchType> OnChatMessagesReceived;
        public event Action<int> OnMembersOnlineCountChanged;
        public event Action<string> OnChatMessageDeleted;
        public event Action<int> OnUnreadMessagesCountChanged;

        public ClubChatController(SocialManager socialManager, IEventAggregator messenger, IUserProfileManager userProfileManager, ServerEventHub serverEventHub)
        {
            this.socialManager = socialManager ?? throw new ArgumentNullException(nameof(socialManager));
            this.messenger = messenger;
            this.userProfileManager = userProfileManager;
            this.serverEventHub = serverEventHub;
            this.messenger?.SubscribeBeginOnUIThread(this);
        }

        public string ClubId { get; private set; }

        public IReadOnlyList<ClubChatMessageViewModel> Messages
        {
            get
            {
                lock (messagesLock)
                {
                    return messages.ToList();
                }
            }
        }

        public int MembersOnlineCount { get; private set; }

        public int UnreadMessagesCount { get; private set; }

        /// <summary>
        /// Leaves the old club's chat and loads the first page and unread count of the new one; a
        /// null id (no club) clears the chat. The rest runs on the main thread, since the chat's and
        /// the status bar's handlers touch the UI and the club load that calls this may run on a
        /// pool thread (the status bar's load does).
        /// </summary>
        public async Task OnClubChangedAsync(string clubId)
        {
            await Awaitable.MainThreadAsync();
            if (ClubId == clubId)
            {
                return;
            }

            var oldClubId = ClubId;
            ClubId = clubId;
            lock (messagesLock)
            {
                messages = new List<ClubChatMessageViewModel>();
                olderPageCursor = null;
            }

            SetUnreadCount(0);
            SetMembersOnlineCount(0);

            if (serverEventHub != null && !string.IsNullOrEmpty(oldClubId))
            {
                await TryAsync(() => serverEventHub.LeaveGroup(oldClubId), "leave the chat group");
            }

            if (string.IsNullOrEmpty(clubId))
            {
                OnChatMessagesReceived?.Invoke(Array.Empty<ClubChatMessageViewModel>(), MessageFetchType.IsFirstPage);
                return;
            }

            if (serverEventHub != null)
            {
                await TryAsync(() => serverEventHub.JoinGroup(clubId), "join the chat group");
            }

            await LoadFirstPageAsync(clubId, CancellationToken.None);
            await RefreshUnreadCountAsync(clubId, CancellationToken.None);
            await RefreshMembersOnlineCountAsync(clubId, CancellationToken.None);
        }

        /// <summary>
        /// Loads the page before the oldest message held and hands it on as OlderFound.
        /// </summary>
        public async Task LoadOlderMessages(CancellationToken ct, int limit = PageSize)
        {
            var clubId = ClubId;
            if (string.IsNullOrEmpty(clubId))
            {
                return;
            }

            await loadLock.WaitAsync(ct);
            try
            {
                string cursor;
                lock (messagesLock)
                {
                    cursor = olderPageCursor;
                }

                if (cursor == null)
                {
                    OnChatMessagesReceived?.Invoke(Array.Empty<ClubChatMessageViewModel>(), MessageFetchType.OlderFound);
                    return;
                }

                var page = await socialManager.GetGroupMessageboardEntriesAsync(clubId, after: cursor, limit: limit, ct: ct);
                if (page == null || clubId != ClubId)
                {
                    return;
                }

                var added = Merge(page.Items.Select(i => new ClubChatMessageViewModel(i)));
                lock (messagesLock)
                {
                    olderPageCursor = page.Items.Count > 0 ? page.Next : null;
                }

                OnChatMessagesReceived?.Invoke(added, MessageFetchType.OlderFound);
            }
            finally
            {
                loadLock.Release();
            }
        }

        /// <summary>
        /// Posts the message and fetches it back with any other new ones; false when the post
        /// failed or there is no club.
        /// </summary>
        public async Task<bool> SendMessage(string message)
        {
            var clubId = ClubId;
            if (string.IsNullOrEmpty(clubId) || string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            var posted = await socialManager.PostGroupMessageboardMessageAsync(clubId, message);
            if (posted == null)
            {
                return false;
            }

            await LoadNewerMessagesAsync(clubId, CancellationToken.None);
            return true;
        }

        /// <summary>
        /// Marks the chat read up to the given message and takes the unread count the backend
        /// reports back.
        /// </summary>
        public async Task MarkMessagesAsRead(string lastMessageId)
        {
            var clubId = ClubId;
            if (string.IsNullOrEmpty(clubId) || string.IsNullOrEmpty(lastMessageId))
            {
                return;
            }

            var lastRead = await socialManager.UpdateGroupMessageboardLastReadAsync(clubId, lastMessageId);
            if (lastRead != null)
            {
                SetUnreadCount((int)lastRead.UnreadCount);
            }
        }

        /// <summary>
        /// While the chat is open, new messages are taken as read by the screen.
        /// </summary>
        public void SetChatOpen(bool isOpen)
        {
            chatOpen = isOpen;
            if (isOpen && !string.IsNullOrEmpty(ClubId))
            {
                RefreshMembersOnlineCountAsync(ClubId, CancellationToken.None).ContinueWith(
                    t => Log.Warn(t.Exception, "Club chat: members online could not be counted"),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        void IHandle<ClubMessageboardNotificationMessageData>.Handle(ClubMessageboardNotificationMessageData message)
        {
            var clubId = ClubId;
            if (message == null || disposed || string.IsNullOrEmpty(clubId) || message.ClubId != clubId)
            {
                return;
            }

            if (message.NotificationType == GroupNotificationType.New)
            {
                LoadNewerAndCountAsync(clubId).ContinueWith(
                    t => Log.Warn(t.Exception, "Club chat: new messages could not be loaded"),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            else
            {
                RefreshUnreadCountAsync(clubId, CancellationToken.None).ContinueWith(
                    t => Log.Warn(t.Exception, "Club chat: unread count could not be loaded"),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            messenger?.Unsubscribe(this);
            var clubId = ClubId;
            if (serverEventHub != null && !string.IsNullOrEmpty(clubId))
            {
                TryAsync(() => serverEventHub.LeaveGroup(clubId), "leave the chat group").ContinueWith(_ => { });
            }
        }

        private async Task LoadNewerAndCountAsync(string clubId)
        {
            await LoadNewerMessagesAsync(clubId, CancellationToken.None);
            if (!chatOpen)
            {
                await RefreshUnreadCountAsync(clubId, CancellationToken.None);
            }
        }

        private async Task LoadFirstPageAsync(string clubId, CancellationToken ct)
        {
            var page = await socialManager.GetGroupMessageboardEntriesAsync(clubId, limit: PageSize, ct: ct);
            if (clubId != ClubId)
            {
                return;
            }

            lock (messagesLock)
            {
                messages = new List<ClubChatMessageViewModel>();
                olderPageCursor = page != null && page.Items.Count > 0 ? page.Next : null;
            }

            if (page != null)
            {
                Merge(page.Items.Select(i => new ClubChatMessageViewModel(i)));
            }

            OnChatMessagesReceived?.Invoke(Messages, MessageFetchType.IsFirstPage);
        }

        /// <summary>
        /// Reads the newest page and hands on the messages not held yet.
        /// </summary>
        private async Task LoadNewerMessagesAsync(string clubId, CancellationToken ct)
        {
            var page = await socialManager.GetGroupMessageboardEntriesAsync(clubId, limit: PageSize, ct: ct);
            if (page == null || clubId != ClubId)
            {
                return;
            }

            var added = Merge(page.Items.Select(i => new ClubChatMessageViewModel(i)));
            if (added.Count > 0)
            {
                OnChatMessagesReceived?.Invoke(added, MessageFetchType.NewerFound);
            }
        }

        private async Task RefreshUnreadCountAsync(string clubId, CancellationToken ct)
        {
            var lastRead = await socialManager.GetGroupMessageboardLastReadAsync(clubId, ct);
            if (lastRead != null && clubId == ClubId)
            {
                SetUnreadCount((int)lastRead.UnreadCount);
            }
        }

        /// <summary>
        /// Counts the club's members whose online state is known and not offline (as the club's
        /// members widget shows them active).
        /// </summary>
        private async Task RefreshMembersOnlineCountAsync(string clubId, CancellationToken ct)
        {
            var members = await socialManager.GetGroupMembersAsync(clubId, ClubMaxMembers, ct: ct);
            var statuses = members == null || members.Count == 0 || userProfileManager == null
                ? null
                : await userProfileManager.GetUsersStatusAsync(members.Select(m => m.User.FirebaseUid), ct);
            if (statuses == null || clubId != ClubId)
            {
                return;
            }

            SetMembersOnlineCount(statuses.Count(s => s != null && s.OnlineState != UserOnlineState.Unknown && s.OnlineState != UserOnlineState.Offline));
        }

        /// <summary>
        /// Adds the messages not held yet, keeps the list oldest first, and returns the added ones
        /// in that order.
        /// </summary>
        private List<ClubChatMessageViewModel> Merge(IEnumerable<ClubChatMessageViewModel> incoming)
        {
            lock (messagesLock)
            {
                var known = new HashSet<string>(messages.Select(m => m.Id));
                var added = incoming.Where(m => m.Id != null && known.Add(m.Id)).OrderBy(m => m.CreatedAt).ToList();
                messages = messages.Concat(added).OrderBy(m => m.CreatedAt).ToList();
                return added;
            }
        }

        private void SetUnreadCount(int count)
        {
            if (UnreadMessagesCount == count)
            {
                return;
            }

            UnreadMessagesCount = count;
            OnUnreadMessagesCountChanged?.Invoke(count);
        }

        private void SetMembersOnlineCount(int count)
        {
            if (MembersOnlineCount == count)
            {
                return;
            }

            MembersOnlineCount = count;
            OnMembersOnlineCountChanged?.Invoke(count);
        }

        private static async Task TryAsync(Func<Task> action, string what)
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Club chat: unable to {What}", what);
            }
        }
    }
}
