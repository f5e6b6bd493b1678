/*
 * Shows a ride chat controller's messages as rows cloned from a template that the layout carries.
 * Init binds the controller and subscribes to its message events. AddItem appends one row per
 * message, and each removal reported by the controller drops the oldest row. Whether the panel
 * shows is worked out only in UpdateVisibility, from the may-show flag, the controller's open flag
 * and suppression. Messages that arrive while the panel is hidden raise an unread count, which is
 * handed to a callback, and Dispose unsubscribes from the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Social.Util;
using Sydenor.Backend.User;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RideChat
{
    /// <summary>
    /// Ride chat panel: the room's messages as the ride chat controller receives them, a field to
    /// post one, and a menu for the author of a message (add friend, mute). Whether it is open is
    /// kept on the controller, so every screen of the ride shows the same chat state.
    /// </summary>
    public class RideChatWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly ScrollView messageList;
        private readonly VisualTreeAsset messageTemplate;
        private readonly TextField messageInput;
        private readonly Button sendButton;
        private readonly RideChatUserMenu userMenu;
        private readonly RideChatMuteUserDialog muteDialog;
        /// <summary>
        /// Row objects kept in the same order as the rows in the list, so items[0] is always the
        /// oldest; OnMessageRemoved relies on that order.
        /// </summary>
        private readonly List<RideChatListItem> items = new();

        private RideChatController controller;
        private Action<int> unreadMessageCountAction;
        /// <summary>
        /// Grows only while the panel is hidden and is reset to 0 when the chat opens; every change
        /// is passed to unreadMessageCountAction.
        /// </summary>
        private int unreadMessagesCount;
        private bool widgetSuppressed;
        /// <summary>
        /// The last visibility applied. The constructor sets it to true, so the first
        /// UpdateVisibility, which finds the chat closed, sees a change and collapses the panel.
        /// </summary>
        private bool isShown;

        /// <summary>
        /// False when the chat is switched off for this ride; the panel then never opens.
        /// </summary>
        public bool CanShowRideChat { get; set; }

        public Action<bool> WidgetVisibilityChanged { get; set; }

        /// <summary>
        /// Suppression hides the panel without touching the controller's open flag, so clearing it
        /// shows the panel again if the chat is still open.
        /// </summary>
        public bool SuppressWidget
        {
            get => widgetSuppressed;
            set
            {
                widgetSuppressed = value;
                UpdateVisibility();
            }
        }

        private bool IsOpen => controller?.IsRideChatOpen ?? false;

        public RideChatWidget(VisualElement root) : base(root)
        {
            // The Messages list in the layout must hold at least one row to serve as the template;
            // First() throws on an empty sequence.
            messageList = root.AssertQ<ScrollView>("Messages");
            // The first message in the layout is only the row template; it is removed so that
            // only received messages are listed.
            messageTemplate = messageList.contentContainer.Children().First().GetTemplate();
            messageList.Clear();

            messageInput = root.AssertQ<TextField>("MessageInput");
            sendButton = root.AssertQ<Button>("SendButton");
            // The click starts SendMessage without waiting for the post to finish.
            sendButton.Clicked(() => SendMessage().AsyncCall());

            userMenu = new RideChatUserMenu(root.AssertQ("UserMenu"));
            userMenu.SetDisplay(false);
            muteDialog = new RideChatMuteUserDialog(root.AssertQ("MuteDialog"));
            muteDialog.SetDisplay(false);

            isShown = true;
            UpdateVisibility();
        }

        public void InitForRoute(RideChatController chatController, IUserSettingsManager userSettingsManager, bool isSpectator = false)
        {
            // Spectators are not bound by the riders' ride chat setting.
            Init(chatController, isSpectator || userSettingsManager.GetRemoteSettings().RideChatEnabled);
        }

        public void InitForWorkout(RideChatController chatController, IUserSettingsManager userSettingsManager)
        {
            Init(chatController, userSettingsManager.GetRemoteSettings().WorkoutChatEnabled);
        }

        /// <summary>
        /// Handlers added here are removed only by Dispose, which should run before the widget is
        /// dropped or bound to another controller.
        /// </summary>
        private void Init(RideChatController chatController, bool chatEnabled)
        {
            controller = chatController;
            CanShowRideChat = controller != null && chatEnabled;
            if (controller != null)
            {
                controller.OnChatMessageReceived += OnMessageReceived;
                controller.OnChatPreviousMessagesReceived += OnPreviousMessagesReceived;
                controller.OnChatMessageRemovedFromQueue += OnMessageRemoved;
            }

            UpdateVisibility();
        }

        public void SetUnreadMessageCountAction(Action<int> action)
        {
            unreadMessageCountAction = action;
            // Reports the current count at once, so a button attached after messages arrived, or
            // after LoadState, starts with the right number.
            unreadMessageCountAction?.Invoke(unreadMessagesCount);
        }

        public void OnChatToggled()
        {
            if (controller == null || !CanShowRideChat)
            {
                return;
            }

            controller.IsRideChatOpen = !controller.IsRideChatOpen;
            // Opening clears the unread count; closing also hides the user menu and the mute
            // dialog, so they stay hidden when the panel opens again.
            if (controller.IsRideChatOpen)
            {
                SetUnreadCount(0);
            }
            else
            {
                CloseUserMenu();
            }

            UpdateVisibility();
        }

        /// <summary>
        /// Lists the messages the controller already holds, e.g. those received while another
        /// screen of the ride showed the chat.
        /// </summary>
        public void AddMessagesReceived()
        {
            // Rows and items are cleared together, so the list restarts from the controller's
            // queue with no duplicates and stays in step with items.
            messageList.Clear();
            items.Clear();
            foreach (var message in controller?.MessageQueue ?? Enumerable.Empty<ChatMessageData>())
            {
                AddItem(message);
            }
        }

        /// <summary>
        /// Keeps the panel state on the controller, so the next screen of the ride can take it
        /// over with LoadState.
        /// </summary>
        public void SaveState()
        {
            if (controller == null)
            {
                return;
            }

            // The state is replaced as a whole, so the last screen to save decides what the next
            // one loads.
            controller.CurrentChatWidgetState = new RideChatWidgetState
            {
                IsOpen = controller.IsRideChatOpen,
                IsSuppressed = widgetSuppressed,
                IsEnabled = CanShowRideChat,
                UnreadMessagesCount = unreadMessagesCount
            };
        }

        public void LoadState()
        {
            if (controller == null)
            {
                return;
            }

            // Only the open flag, suppression and unread count are taken over; whether the chat
            // may show keeps the value Init set.
            var state = controller.CurrentChatWidgetState;
            controller.IsRideChatOpen = state.IsOpen;
            widgetSuppressed = state.IsSuppressed;
            SetUnreadCount(state.UnreadMessagesCount);
            UpdateVisibility();
        }

        public void Dispose()
        {
            if (controller != null)
            {
                controller.OnChatMessageReceived -= OnMessageReceived;
                controller.OnChatPreviousMessagesReceived -= OnPreviousMessagesReceived;
                controller.OnChatMessageRemovedFromQueue -= OnMessageRemoved;
            }

            CloseUserMenu();
        }

        public void DisposeAndClose()
        {
            if (controller != null)
            {
                // The shared open flag is cleared first, so later screens of the ride start with
                // the chat closed; UpdateVisibility then collapses this panel and reports false if
                // it was shown.
                controller.IsRideChatOpen = false;
            }

            Dispose();
            UpdateVisibility();
        }

        private void OnMessageReceived(ChatMessageData message)
        {
            AddItem(message);
            // Every message is listed, but it counts as unread only while the panel is hidden: a
            // hidden panel at 2 goes to 3, and the callback gets 3.
            if (!isShown)
            {
                SetUnreadCount(unreadMessagesCount + 1);
            }
        }

        private void OnPreviousMessagesReceived(List<ChatMessageData> messages)
        {
            messages?.ForEach(AddItem);
        }

        /// <summary>
        /// The controller drops its oldest message when its queue is full, so the oldest row goes.
        /// </summary>
        private void OnMessageRemoved(ChatMessageData message)
        {
            if (items.Count == 0)
            {
                return;
            }

            // The message argument is not used to find the row; removal relies on rows having been
            // added in the controller's queue order.
            messageList.Remove(items[0].Root);
            items.RemoveAt(0);
        }

        private void AddItem(ChatMessageData message)
        {
            // Each message gets a fresh copy of the row template; clicking that row opens the user
            // menu for its author.
            var root = messageTemplate.CloneTree();
            var item = new RideChatListItem(root, message.Message.Timestamp, message.UserName, message.Message.Content,
                message.UserType, _ => OpenUserMenu(message));
            messageList.Add(root);
            items.Add(item);
            messageList.ScrollTo(root);
        }

        private async Task SendMessage()
        {
            var text = messageInput.value;
            if (controller == null || string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // The text stays in the field when the post fails, so it can be sent again.
            if (await controller.SendRoomMessage(text) == ChatSendMessageResult.Success)
            {
                messageInput.value = string.Empty;
            }
        }

        private void OpenUserMenu(ChatMessageData message)
        {
            var authorId = message.Message.FirebaseUid;
            var options = controller.UserOptionsController;
            var isMuted = options.IsUserMuted(authorId);
            // Your own message gives Me, a friend's gives Accepted, and anyone else gets the
            // request status the controller has stored for that author id.
            var friendRequestState = authorId == controller.GetCurrentUserId()
                ? FriendRequestState.Me
                : controller.IsFriend(authorId)
                    ? FriendRequestState.Accepted
                    : controller.GetFriendRequestStatus(authorId);

            // The first action sends a friend request, the third opens the mute dialog and the
            // last closes the menu; the second is left empty.
            userMenu.SetActions(
                () => SendFriendRequest(authorId).AsyncCall(),
                null,
                () => ShowMuteDialog(message.UserName, authorId, isMuted),
                CloseUserMenu);
            userMenu.SetDisplay(true);
            // isMuted is read once, when the menu opens; the mute dialog later chooses between
            // mute and unmute from this same value.
            userMenu.SetUserData(options.UserProfileManager, options.CareerManager, authorId, isMuted,
                friendRequestState, false).AsyncCall();
        }

        private async Task SendFriendRequest(string authorId)
        {
            var request = await controller.UserOptionsController.SendFriendRequestAsync(authorId);
            // The returned request is stored first, so GetFriendRequestStatus already gives the
            // new status when the button is refreshed.
            controller.AddFriendRequestStatus(request);
            userMenu.UpdateFriendRequestButton(controller.GetFriendRequestStatus(authorId));
        }

        private void ShowMuteDialog(string userName, string authorId, bool isMuted)
        {
            // Confirming mutes or unmutes without waiting for the result, then hides both the
            // dialog and the menu; cancelling hides only the dialog and leaves the menu open.
            muteDialog.SetData(userName, isMuted, () =>
            {
                (isMuted ? controller.UnmuteUser(authorId) : controller.MuteUser(authorId)).AsyncCall();
                muteDialog.SetDisplay(false);
                CloseUserMenu();
            }, () => muteDialog.SetDisplay(false));
            muteDialog.SetDisplay(true);
        }

        private void CloseUserMenu()
        {
            userMenu.SetDisplay(false);
            muteDialog.SetDisplay(false);
        }

        private void SetUnreadCount(int count)
        {
            unreadMessagesCount = count;
            unreadMessageCountAction?.Invoke(count);
        }

        private void UpdateVisibility()
        {
            // The visibility event fires only when the shown state actually changes.
            var visible = CanShowRideChat && IsOpen && !widgetSuppressed;
            if (isShown == visible)
            {
                return;
            }

            isShown = visible;
            Root.EnableInClassList("widget-collapsed", !visible);
            WidgetVisibilityChanged?.Invoke(visible);
        }
    }
}
