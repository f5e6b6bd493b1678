/*
 * Drives the popup shown for a ride chat author, with a header holding the name, avatar, level
 * badge and club, and buttons to add a friend, follow and mute. SetUserData first clears the
 * header and sets the button states from its arguments. It then awaits the author's profile to
 * fill the header and drops a result that arrives after the menu has moved to another author.
 * Button clicks only forward to the callbacks stored by SetActions; until that is called, or when
 * a callback is null, a click does nothing.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Career;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RideChat
{
    public class RideChatUserMenu: UitkTemplateScript
    {
        /// <summary>
        /// Both mute icons are loaded once, when the type is first used, and every menu shares
        /// them.
        /// </summary>
        private static readonly VectorImage MuteIcon = Resources.Load<VectorImage>("Images/Vector/icon-chat-off-outline");
        private static readonly VectorImage UnMuteIcon = Resources.Load<VectorImage>("Images/Vector/icon-chat-outline");

        private readonly Label userNameLabel;
        private readonly RemoteImage avatarImage;
        private readonly LevelBadge levelBadge;
        private readonly Label userClubLabel;
        private readonly Button addFriendButton;
        private readonly Button followButton;
        private readonly Button muteButton;

        /// <summary>
        /// These are stored by SetActions and read at click time, so callbacks can be replaced
        /// without rewiring the buttons.
        /// </summary>
        private Action closeAction;
        private Action muteAction;
        private Action addFriendAction;
        private Action followAction;
        
        /// <summary>
        /// Holds the author the menu shows now; SetUserData sets it first and compares it after the
        /// profile fetch to spot stale results.
        /// </summary>
        public string AuthorId { get; private set; }

        public RideChatUserMenu(VisualElement root) : base(root)
        {
            var headerContainer = root.AssertQ("MenuUserHeaderContainer");
            var userAvatar = headerContainer.AssertQ("UserAvatar");
            avatarImage = userAvatar.AssertQ<RemoteImage>("AvatarImage");
            levelBadge = userAvatar.AssertQ<LevelBadge>("LevelBadge");
            var userInfoContainer = headerContainer.AssertQ("UserInfoContainer");
            userNameLabel = userInfoContainer.AssertQ<Label>("UserName");
            userClubLabel = userInfoContainer.AssertQ<Label>("UserClub");
            headerContainer.AssertQ<Button>("CloseButton").Clicked(OnCloseClicked);
            
            var menuButtonsContainer = root.AssertQ("MenuUserButtonsContainer");
            addFriendButton = menuButtonsContainer.AssertQ<Button>("AddFriendButton");
            addFriendButton.Clicked(OnAddFriendClicked);
            followButton = menuButtonsContainer.AssertQ<Button>("FollowButton");
            followButton.Clicked(OnFollowClicked);
            muteButton = menuButtonsContainer.AssertQ<Button>("MuteButton");
            muteButton.Clicked(OnMuteClicked);
        }

        /// <summary>
        /// Everything from the previous author is cleared before the await, so the old name,
        /// avatar, club or badge does not show while the new profile loads.
        /// </summary>
        public async Task SetUserData(IUserProfileManager userProfileManager, CareerManager careerManager, string authorId,
            bool isMuted, FriendRequestState friendRequestState, bool followEnabled)
        {
            AuthorId = authorId;
            userNameLabel.text = string.Empty;
            avatarImage.Url = null;
            userClubLabel.text = string.Empty;
            userClubLabel.SetDisplay(false);
            levelBadge.SetDisplay(false);

            UpdateFriendRequestButton(friendRequestState);
            followButton.SetDisplay(followEnabled);
            // The button offers the opposite of the current state: a muted author gets the unmute
            // text with the chat icon, and an unmuted one gets the mute text with the chat-off
            // icon.
            muteButton.text = isMuted ? I18n.Get("RideChatUnMuteButton") : I18n.Get("RideChatMuteButton");
            muteButton.iconImage = Background.FromVectorImage(isMuted ? UnMuteIcon : MuteIcon);
            
            // The profile fetch can finish after the menu was reopened for another author; then
            // AuthorId names that author and this late profile is dropped.
            var user = await userProfileManager.GetByUidAsync(authorId);
            if (AuthorId != authorId)
            {
                return;
            }
            userNameLabel.text = user.Username;
            avatarImage.Url = user.ProfileImageUrl;

            // The badge is hidden when the profile has no career level or when no level model is
            // found for it.
            var levelModel = user.CareerLevel?.GetLevelModel(careerManager);
            if (levelModel == null)
            {
                levelBadge.SetDisplay(false);
            }
            else
            {
                levelBadge.SetDisplay(true);
                levelBadge.SetLevel(levelModel);
            }

            // Root.userData is compared to the requested author; if the menu now belongs to
            // someone else, the club label is left untouched. Name, avatar and badge above are
            // guarded by the AuthorId check right after the await.
            if (!Equals(Root.userData, authorId))
            {
                return;
            }
            
            // A null or empty club name hides the label instead of showing empty text.
            if (string.IsNullOrEmpty(user.Club.Name))
            {
                userClubLabel.SetDisplay(false);
            }
            else
            {
                userClubLabel.SetDisplay(true);
                userClubLabel.text = user.Club.Name;
            }
        }

        /// <summary>
        /// Me hides the button, while Pending and Declined show it soft-disabled with a status text
        /// and NotSent shows it enabled. Any other value leaves the button as it was.
        /// </summary>
        public void UpdateFriendRequestButton(FriendRequestState friendRequestState)
        {
            switch (friendRequestState)
            {
                case FriendRequestState.Me:
                    addFriendButton.SetDisplay(false);
                    break;
                case FriendRequestState.Pending:
                    addFriendButton.SetDisplay(true);
                    addFriendButton.SetSoftEnabled(false);
                    addFriendButton.text = I18n.Get("RideChatRequestFriendSentButton");
                    addFriendButton.iconImage = FriendButtonImage(friendRequestState);
                    break;
                case FriendRequestState.Declined:
                    addFriendButton.SetDisplay(true);
                    addFriendButton.SetSoftEnabled(false);
                    addFriendButton.text = I18n.Get("RideChatRequestFriendDeclinedButton");
                    addFriendButton.iconImage = FriendButtonImage(friendRequestState);
                    break;
                case FriendRequestState.NotSent:
                    addFriendButton.SetDisplay(true);
                    addFriendButton.SetSoftEnabled(true);
                    addFriendButton.text = I18n.Get("RideChatAddFriendButton");
                    addFriendButton.iconImage = FriendButtonImage(friendRequestState);
                    break;
            }
        }

        /// <summary>
        /// Pending gets the user-check icon and every other state gets the user-plus icon. The
        /// asset is loaded on each call, and if it is missing an empty Background is returned.
        /// </summary>
        private Background FriendButtonImage(FriendRequestState friendRequestState)
        {
            var friendRequestImage = Resources.Load<VectorImage>(friendRequestState == FriendRequestState.Pending
                ? "Images/Vector/icon-user-check"
                : "Images/Vector/icon-user-plus");
            if (friendRequestImage != null)
            {
                return Background.FromVectorImage(friendRequestImage);
            }
            return new Background();
        }

        public void SetActions(Action addFriendAction, Action followAction, Action muteAction, Action closeAction)
        {
            this.addFriendAction = addFriendAction;
            this.followAction = followAction;
            this.muteAction = muteAction;
            this.closeAction = closeAction;
        }

        /// <summary>
        /// The button is soft-disabled before the callback runs and stays so until
        /// UpdateFriendRequestButton, called directly or through SetUserData, sets a new state.
        /// </summary>
        private void OnAddFriendClicked()
        {
            addFriendButton.SetSoftEnabled(false);
            addFriendAction?.Invoke();
        }
        
        private void OnFollowClicked()
        {
            followAction?.Invoke();
        }
        
        private void OnMuteClicked()
        {
            muteAction?.Invoke();
        }

        private void OnCloseClicked()
        {
            closeAction?.Invoke();
        }
    }
}
