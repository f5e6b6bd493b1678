/*
 * Renders one user row in the invite dialog and performs the invite or share for that user. The
 * constructor finds the template elements, hides the separator on the last row and applies the
 * view model through Set. Set picks the invite or share wording, highlights online friends and
 * shows either the action button or a status label. A click runs InviteUserToClub, which invites
 * when a club owner acts and shares otherwise, then swaps the button for a status label and calls
 * the updateNavigation callback. InviteToGroupUserItemViewModel turns a public profile or friend
 * data into one shape for the row.
 */
using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Logging;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class InviteToGroupUserItem : UitkTemplateScript
    {
        private readonly CareerManager careerManager;
        private readonly IBffSocialClient socialManager;
        
        private readonly VisualElement background;
        private readonly RemoteImage profileImage;
        private readonly Label userName;
        private readonly VisualElement userStatus;
        private readonly Label statusText;
        private readonly LevelBadge careerBadge;
        private readonly Button inviteButton;
        private readonly VisualElement invitationStatus;
        private readonly Label invitationStatusLabel;
        private readonly Action updateNavigation = null;

        public InviteToGroupUserItem(VisualElement root, string groupId, GroupType groupType, InviteToGroupUserItemViewModel data, bool isLast, bool inviterIsOwner, Action updateNavigation = null) : base(root)
        {
            careerManager = IoC.Get<CareerManager>();
            socialManager = IoC.Get<IBffSocialClient>();
            background = root.AssertQ("Background");
            profileImage = root.AssertQ<RemoteImage>("ProfileImage");
            userName = root.AssertQ<Label>("UserName");
            userStatus = root.AssertQ("UserStatus");
            statusText = userStatus.AssertQ<Label>("StatusText");
            careerBadge = root.AssertQ<LevelBadge>("LevelBadge");
            inviteButton = root.AssertQ<Button>("InviteButton");
            invitationStatus = root.AssertQ("InvitationStatus");
            invitationStatusLabel = invitationStatus.AssertQ<Label>("InvitationStatusLabel");
            var separator = root.AssertQ("Separator");
            // The last row hides its separator so the list does not end with a line.
            separator.SetDisplay(!isLast);
            
            // The online class is cleared from the template so that only online friends,
            // re-enabled in Set, get the highlight.
            background.RemoveFromClassList("online");
            this.updateNavigation = updateNavigation;
            
            // With null data the row keeps the template's contents.
            if (data != null)
            {
                Set(data, groupId, groupType, inviterIsOwner);
            }
        }

        private void Set(InviteToGroupUserItemViewModel data, string groupId, GroupType groupType, bool inviterIsOwner)
        {
            profileImage.Url = data.ProfileImageUrl;
            userName.text = data.UserName.ToUpper();
            
            // Status is shown only for friends; rows from public profiles carry no real online
            // state.
            userStatus.SetDisplay(data.IsFriend);
            
            // "Invite" only for a club owner, the same condition under which InviteUserToClub
            // invites rather than shares.
            inviteButton.text = groupType == GroupType.Club & inviterIsOwner ? I18n.Get("SocialInvite").ToUpper() : I18n.Get("SocialShare").ToUpper();
            // groupId is passed as clubId for communities too, so the share call receives a
            // community id there.
            inviteButton.AsyncClicked(() => InviteUserToClub(groupId, data.FirebaseUid, inviterIsOwner, groupType), "invite-dialog/invite-user-button");
 
            // A null CareerLevel gives a null level, which hides the badge.
            var level = data.CareerLevel?.GetLevelModel(careerManager);
            careerBadge.SetDisplay(level != null);  
            if (level != null)
            {
                careerBadge.SetLevel(level);
            }
                
            if (data.IsFriend)
            {
                // Online, in training, in an event or in a workout all count as online for the
                // highlight; any other state leaves it off.
                var online = data.OnlineState is UserOnlineState.Online or UserOnlineState.InTraining
                    or UserOnlineState.InEvent or UserOnlineState.InWorkout;
                background.EnableInClassList("online", online);
                statusText.text = data.OnlineState.GetOnlineStateText();
            }

            // When both flags are set the label says Invited, because the pending invitation is
            // tested first.
            var canInvite = !data.HasPendingInvitation && !data.IsGroupMember;
                
            inviteButton.SetDisplay(canInvite);  
            invitationStatus.SetDisplay(!canInvite);  
            invitationStatusLabel.text = canInvite ? string.Empty : data.HasPendingInvitation ? I18n.Get("SocialInvited").ToUpper() : I18n.Get("SocialMember").ToUpper();
        }

        private async Task InviteUserToClub(string clubId, string userId, bool inviterIsOwner, GroupType groupType)
        {
            // Same condition as the branch below; it picks the texts for the label and toasts.
            var isInvite = inviterIsOwner && groupType == GroupType.Club;
            try
            {
                if (inviterIsOwner && groupType == GroupType.Club)
                {
                    await socialManager.InviteGroupMemberAsync(clubId, userId);
                }
                else
                {
                    await socialManager.ShareGroupAsync(clubId, userId);
                }
                
                // The button is hidden after success, so GetInviteButtons leaves this row out once
                // navigation is rebuilt.
                inviteButton.SetDisplay(false);  
                invitationStatusLabel.text = isInvite ? I18n.Get("SocialInvited").ToUpper() : I18n.Get("SocialShared").ToUpper();
                invitationStatus.SetDisplay(true);
                new Toast(isInvite ? I18n.Get("SocialInvitationSent") : I18n.Get("SocialSharedSent"), ToastStyle.Success).Show();

                // The dialog passes its ReScan here.
                updateNavigation?.Invoke();
            }
            catch (Exception e)
            {
                new Toast(isInvite ? I18n.Get("SocialSendInvitationError") : I18n.Get("SocialShareError"), ToastStyle.Error).Show();
                Log.Warn("Failed to invite user or to share group: " + e.Message);
            }
        }
    }
    
    public class InviteToGroupUserItemViewModel
    {
        public string FirebaseUid { get; }
        public string UserName { get; }
        public string ProfileImageUrl { get; }
        public UserOnlineState OnlineState { get; }
        public CareerSubLevelData CareerLevel { get; }
        public bool IsFriend {get;}
        public bool IsGroupMember{get;}
        public bool HasPendingInvitation{get;}

        /// <summary>
        /// Rows built from a public profile are never friends and keep OnlineState at its default
        /// value.
        /// </summary>
        public InviteToGroupUserItemViewModel(IPublicUserProfile userProfile, bool isGroupMember, bool hasPendingInvitation)
        {
            FirebaseUid = userProfile.FirebaseUid;
            UserName = userProfile.Username;
            ProfileImageUrl = userProfile.ProfileImageUrl;
            IsFriend = false;
            CareerLevel = userProfile.CareerLevel;
            IsGroupMember = isGroupMember;
            HasPendingInvitation = hasPendingInvitation;
        }

        public InviteToGroupUserItemViewModel(FriendData friendData, bool isGroupMember, bool hasPendingInvitation)
        {
            FirebaseUid = friendData.FirebaseUid;
            UserName = friendData.UserName;
            ProfileImageUrl = friendData.AvatarUrl;
            // A missing friend career level stays null, which hides the badge in Set.
            CareerLevel = friendData.CareerLevel == null ? null : new CareerSubLevelData(friendData.CareerLevel);
            IsGroupMember = isGroupMember;
            HasPendingInvitation = hasPendingInvitation;
            OnlineState = friendData.OnlineState.State;
            IsFriend = true;
        }
    }
}
