/*
 * Shows a small live preview of the current club's chat: a scrollable message list, an
 * online-member count and a link that opens the full chat screen. The constructor captures the
 * message, system-message, separator and loader templates from the markup and shows a single
 * loader until a club is set. SetClub builds a ClubChatViewController for the list, seeds it with
 * the controller's current messages and count, and then subscribes to the controller's message,
 * delete and online-count events. OnClose removes those subscriptions. Scroll and layout changes
 * are passed on to the view controller once it exists.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChatWidget : UitkTemplateScript
    {
        private readonly Button chatLink;
        
        private readonly Label          userCount;
        private readonly ScrollView     scrollView;
        private readonly VisualElement  content;
        
        private readonly VisualTreeAsset messageAsset;
        private readonly VisualTreeAsset systemMessageAsset;
        private readonly VisualTreeAsset separatorAsset;
        private readonly VisualTreeAsset loaderAsset;

        private readonly VisualElement topGradient;
        private readonly VisualElement bottomGradient;
        
        private readonly string currentUserId;
        
        private readonly CareerManager careerManager;
        
        /// <summary>
        /// This is the club most recently given to SetClub. Its id decides whether the list is
        /// rebuilt, and OpenClubChat uses it.
        /// </summary>
        private ClubData clubData;
        
        private ClubChatController     clubChatController;
        private ClubChatViewController messagesView;

        public ClubChatWidget(VisualElement root) : base(root)
        {
            careerManager = IoC.Get<CareerManager>();
            currentUserId = IoC.Get<IUserProfileManager>().GetUser().FirebaseUid;

            chatLink = root.AssertQ<Button>("ChatLink");
            chatLink.Clicked(OpenClubChat, "chat-button");
            
            userCount = root.AssertQ<Label>("UserCount");
            scrollView = root.AssertQ<ScrollView>("ScrollView");
            scrollView.EnableHoverWheelScrolling();

            topGradient    = root.AssertQ("GradientTop");
            bottomGradient = root.AssertQ("GradientBottom");

            // Both scroll changes and geometry changes go through OnScroll, which does nothing
            // until SetClub has created messagesView.
            scrollView.verticalScroller.valueChanged += _ => OnScroll();
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll());
            
            scrollView.verticalScroller.valueChanged += _ => messagesView?.CheckLoaders();
            
            content = scrollView.AssertQ("Messages");

            messageAsset = content.AssertQ("Message").GetTemplate();
            systemMessageAsset = content.AssertQ("SystemMessage").GetTemplate();
            separatorAsset = content.AssertQ("TimeSeparator").GetTemplate();
            loaderAsset = content.AssertQ("MessageLoader").GetTemplate();
            
            content.Clear();
            // A single loader stands in for the messages until SetClub supplies real content.
            content.Add(loaderAsset.CloneTree());
            
            userCount.text = string.Empty;
            // The count's container stays hidden until the first count arrives through
            // SetOnlineCount.
            userCount.parent.SetDisplay(false);
        }
        
        public void SetClub(ClubData club)
        {
            // Two null ids also count as the same club, but the first call still goes on, because
            // messagesView is still null then.
            var sameClub = clubData?.Id == club?.Id;
            clubData = club;

            // For the same club only clubData is updated, so the existing list and subscriptions
            // are kept.
            if (sameClub && messagesView != null)
                return;
            
            if (clubChatController != null)
            {
                // Handlers are removed from the previous controller before the controller is
                // fetched again. Without this, repeated calls would attach the same handlers more
                // than once. Removing a handler that is not attached does nothing, so this also
                // works after OnClose.
                clubChatController.OnChatMessagesReceived     -= MessageReceived;
                clubChatController.OnMembersOnlineCountChanged -= SetOnlineCount;
                clubChatController.OnChatMessageDeleted       -= MessageDeleted;
            }

            clubChatController = IoC.Get<SocialManager>().ClubChatController;

            messagesView = new ClubChatViewController
                (
                 scrollView,
                 content,
                 messageAsset,
                 systemMessageAsset,
                 separatorAsset,
                 loaderAsset,
                 currentUserId,
                 careerManager,
                 clubChatController,
                 topGradient,
                 bottomGradient,
                 null,
                 null,
                 null,
                 () => !IsDetached
                );
            
            // The current messages and count are shown before subscribing, so events that arrive
            // later add to an already-seeded list.
            messagesView.SetInitialMessages(clubChatController.Messages);
            SetOnlineCount(clubChatController.MembersOnlineCount);
            
            clubChatController.OnChatMessagesReceived     += MessageReceived;
            clubChatController.OnMembersOnlineCountChanged += SetOnlineCount;
            clubChatController.OnChatMessageDeleted       += MessageDeleted;
        }
        
        /// <summary>
        /// Handlers are only detached here and the controller reference is kept. A later SetClub
        /// call can still resubscribe.
        /// </summary>
        public void OnClose()
        {
            if (clubChatController != null)
            {
                clubChatController.OnChatMessagesReceived     -= MessageReceived;
                clubChatController.OnMembersOnlineCountChanged -= SetOnlineCount;
                clubChatController.OnChatMessageDeleted       -= MessageDeleted;
            }
        }
        
        private void SetOnlineCount(int onlineMemberCount)
        {
            userCount.text = I18n.Get("ClubChatOnlineMembersShortened", onlineMemberCount);
            userCount.parent.SetDisplay(true);
        }

        /// <summary>
        /// No null check is needed here: this handler is only subscribed after messagesView has
        /// been created.
        /// </summary>
        private void MessageReceived(IReadOnlyList<ClubChatMessageViewModel> messages, ClubChatController.MessageFetchType type)
            => messagesView.MessageReceived(messages, type);

        private void MessageDeleted(string messageId) => messagesView.MessageDeleted(messageId);
        private void OnScroll() => messagesView?.OnScroll();
        
        private void OpenClubChat()
        {
            // Clicking before any club is set does nothing.
            if (clubData == null)
                return;
            
            var chatScreen = Screens.Create<ClubChatScreen>();
            chatScreen.SetClub(clubData);
            Screens.Push(chatScreen);
        }
    }
}
