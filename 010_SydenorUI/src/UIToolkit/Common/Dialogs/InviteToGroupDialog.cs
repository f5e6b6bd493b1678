/*
 * Builds the dialog that lets a user copy a club or community link and invite or share it with
 * other users. The constructor clones the dialog asset, sets its texts from the group type and
 * whether the user owns the group, and starts SetData. SetData loads the user ids with pending
 * invitations first, then fills the list with friend suggestions. Each edit of the search field
 * cancels the previous request through searchCts, then either restores the suggestions, asks for
 * more characters or searches users by name. Every row is an InviteToGroupUserItem, and
 * SetUpNavigation chains the close button, link button, search field and visible invite buttons
 * vertically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Common.Extensions;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using IPublicUserProfile = Sydenor.Backend.User.Model.IPublicUserProfile;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class InviteToGroupDialog : UitkDialog
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Searches start at three characters after trimming: "ab" shows the "enter more
        /// characters" hint and clears the list, while "abc" queries the backend.
        /// </summary>
        private const int MinSearchLength = 3;

        public override VisualElement Root { get; }

        private readonly IUserProfileManager userProfileManager;
        private readonly IFriendManager friendManager;
        private readonly SocialManager socialManager;
        
        private readonly Label title;
        private readonly Label linkDescription;
        private readonly Label inputTitle;
        private readonly Button closeButton;
        private readonly Button linkButton;
        private readonly TextFieldContainer searchField;
        private readonly Label suggestedLabel;
        private readonly VisualElement userItems;
        private readonly VisualTreeAsset userItemAsset;

        private readonly string groupId;
        private readonly bool userIsOwner;
        private readonly SydenorUrlProvider urlProvider;
        /// <summary>
        /// Caps the friend suggestions: of up to 10 friends fetched, at most the first 3 get a row.
        /// </summary>
        private readonly int maxSuggestedUsers = 3;

        private readonly GroupType groupType;

        /// <summary>
        /// Filled by GetGroupPendingInvitations before any row is built; stays null if that fetch
        /// throws.
        /// </summary>
        private List<string> pendingInvitationsUserIds;

        /// <summary>
        /// Replaced on every search edit so that requests started for older text see cancellation
        /// and drop their results; cancelled and set to null on close.
        /// </summary>
        private CancellationTokenSource searchCts = new();

        public InviteToGroupDialog(string groupId, GroupType groupType, bool userIsOwner)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<InviteToGroupDialog>().CloneTree();
            userProfileManager = IoC.Get<IUserProfileManager>();
            friendManager = IoC.Get<IFriendManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
            socialManager = IoC.Get<SocialManager>();
            
            this.groupId = groupId;
            this.userIsOwner = userIsOwner;
            this.groupType = groupType;
            
            title = Root.AssertQ<Label>("Title");
            // Club owners get the invite title, club non-owners the share-club title, and
            // communities the share-community title whatever the owner flag.
            title.text = groupType == GroupType.Club ? userIsOwner ? I18n.Get("SocialInviteOthersToClubTitle") : I18n.Get("SocialShareClubTitle") : I18n.Get("SocialShareCommunityTitle");
            linkDescription = Root.AssertQ<Label>("LinkDescription");
            linkDescription.text = groupType == GroupType.Club ? I18n.Get("SocialInviteLinkDescriptionClub") : I18n.Get("SocialInviteLinkDescriptionCommunity");
            inputTitle = Root.AssertQ<Label>("InputTitle");
            // Only club owners get the search-by-username title; everyone else, including
            // community owners, gets the share input title.
            inputTitle.text = groupType == GroupType.Club & userIsOwner ? I18n.Get("SocialSearchByUserNameTitle") : I18n.Get("SocialShareInputTitle");
            closeButton = Root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "invite-dialog/close-button");
            suggestedLabel = Root.AssertQ<Label>("Suggested");
            searchField = new TextFieldContainer(Root.AssertQ("SearchFieldContainer"));
            searchField.PlaceholderText = I18n.Get("SocialSearchByUserNamePlaceholder");
            // The value is trimmed first, so input made only of whitespace counts as empty and
            // brings back the suggestions.
            searchField.RegisterValueChangedCallback(evt => OnSearchFieldChanged(evt.newValue.Trim()));
            linkButton = Root.AssertQ<Button>("LinkButton");
            linkButton.Clicked(CopyClubLinkToClipboard, "invite-dialog/copy-link-button");
            userItems = Root.AssertQ("UserItems");
            // The first child of UserItems in the asset serves as the row template; it is
            // captured, then the list is cleared so it starts empty.
            userItemAsset = userItems[0].GetTemplate();
            userItems.Clear();

            // The task is handed to AsyncCall rather than awaited, so the constructor returns
            // before any data arrives.
            SetData().AsyncCall();
        }

        private async Task SetData()
        {
            // Must run first: each row reads its invited flag from pendingInvitationsUserIds at
            // creation, so rows built earlier would show no pending invitations.
            await GetGroupPendingInvitations();
            // Uses the current token, so if the user types before the friends arrive, the
            // suggestions are discarded.
            await SetSuggested(searchCts.Token, keepSearchFieldFocused: false);
        }

        public override void OnEscape()
        {
            Close();
        }

        public override void OnClose()
        {
            // Cancelling here keeps a pending search or suggestion load from refilling the list
            // after the dialog closes.
            searchCts?.Cancel();
            searchCts?.Dispose();
            searchCts = null;
            base.OnClose();
        }

        private void OnSearchFieldChanged(string text)
        {
            // Cancel, dispose and replace on every keystroke, so only the request for the latest
            // text can fill the list.
            searchCts?.Cancel();
            searchCts?.Dispose();
            searchCts = new CancellationTokenSource();

            // Empty text falls back to the friend suggestions and keeps focus in the search field.
            if (text.Length == 0)
            {
                suggestedLabel.text = I18n.Get("SocialInviteSuggested");
                suggestedLabel.SetVisible(true);
                SetSuggested(searchCts.Token, keepSearchFieldFocused: true).AsyncCall();
                return;
            }

            if (text.Length < MinSearchLength)
            {
                suggestedLabel.text = I18n.Get("SearchHomeTabEnterMoreChars");
                suggestedLabel.SetVisible(true);
                userItems.Clear();
                return;
            }

            suggestedLabel.SetVisible(false);
            SearchUsersByName(text, searchCts.Token).AsyncCall();
        }

        private void CopyClubLinkToClipboard()
        {
            try
            {
                // Club and Community map to their detail URLs built from groupId; any other group
                // type copies an empty string.
                var clubLink = groupType switch
                {
                    GroupType.Club => urlProvider.GetPrettyUrl(new RidersPortalAuthUrl(RidersPortalAuthUrl.ClubDetail.Get(groupId))),
                    GroupType.Community => urlProvider.GetPrettyUrl(new RidersPortalAuthUrl(RidersPortalAuthUrl.CommunityDetail.Get(groupId))),
                    _ => string.Empty
                };
                
                GUIUtility.systemCopyBuffer = clubLink;
                new Toast(I18n.Get("SocialInviteLinkCopySuccess"), ToastStyle.Success).Show();
            }
            catch (Exception e)
            {
                Log.Warn($"Error copying club deep link to clipboard: {e.Message}");
                new Toast(I18n.Get("SocialInviteLinkCopyError"), ToastStyle.Error).Show();
            }
        }

        private async Task GetGroupPendingInvitations()
        {
            try
            {
                var groupJoinRequests = await socialManager.GetGroupJoinRequestsAsync(groupId, GroupJoinRequestStatus.Pending, GroupJoinRequestType.Invitation, null, null);
                // A null response becomes an empty list, so the field is null only when the fetch
                // threw.
                pendingInvitationsUserIds = groupJoinRequests?.Select(invitation => invitation.UserId).ToList() ?? new();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Error fetching pending invitations: {ex.Message}");
            }
        }

        private bool IsUserInvited(string userId)
        {
            // The null check covers a failed fetch: then nobody is reported as invited.
            return pendingInvitationsUserIds != null && pendingInvitationsUserIds.Contains(userId);
        }

        private async Task SetSuggested(CancellationToken ct, bool keepSearchFieldFocused = false)
        {
            try
            {
                // Only the first page of 10 friends is fetched; friends beyond it are never
                // suggested.
                var friends = await friendManager.GetFriendsPageAsync(offset: 0, limit: 10);
                // Checked before touching the list so that a superseded load does not clear rows
                // that belong to a newer search.
                if (ct.IsCancellationRequested)
                    return;

                userItems.Clear();
                if (friends is { Count: > 0 })
                {
                    var totalFriends = friends.Count;
                    var suggestedUsersCount = Math.Min(totalFriends, maxSuggestedUsers);
                    for (var i = 0; i < suggestedUsersCount; i++)
                    {
                        var friend = friends[i];
                        // Membership is looked up one friend at a time, in order; a non-null
                        // member record means the friend is already in the group.
                        var isMember = await socialManager.GetGroupMemberAsync(groupId, friend.FirebaseUid, ct) != null;
                        // The last row is flagged so it hides its separator, and ReScan is passed
                        // as the row's callback after a successful invite or share.
                        var item = new InviteToGroupUserItem(
                            userItemAsset.CloneTree(),
                            groupId,
                            groupType,
                            new InviteToGroupUserItemViewModel(friend, isMember, IsUserInvited(friend.FirebaseUid)),
                            i == suggestedUsersCount - 1,
                            userIsOwner,
                            ReScan);
                        userItems.Add(item.Root);
                    }

                    suggestedLabel.text = I18n.Get("SocialInviteSuggested");
                    suggestedLabel.SetVisible(true);
                }
                else
                {
                    suggestedLabel.SetVisible(false);
                }

                // Runs after the rows are replaced, whether or not any were added.
                ReScan();

                if (keepSearchFieldFocused)
                {
                    searchField.FocusInputField(false);
                }
            }
            catch (Exception e)
            {
                // Failures of a cancelled load are dropped silently; only the current load hides
                // the label and logs.
                if (ct.IsCancellationRequested)
                    return;
                
                suggestedLabel.SetVisible(false);
                Log.Warn("Error fetching friends: " + e.Message);
            }
        }

        private async Task SearchUsersByName(string textValue, CancellationToken ct)
        {
            try
            {
                // Asks for up to 20 matches from offset 0.
                var users = await userProfileManager.SearchUser(textValue, 20, 0, ct);
                if (ct.IsCancellationRequested)
                    return;

                userItems.Clear();
                if (users is { Count: > 0 })
                {
                    // The member lookups run concurrently, and Task.WhenAll keeps the results in
                    // input order, so groupMemberResults[i] belongs to users[i]; if any lookup
                    // throws, the whole search falls into the catch.
                    var groupMemberResults = await Task.WhenAll(
                        users.Select(u => socialManager.GetGroupMemberAsync(groupId, u.FirebaseUid, ct))
                    );
                    if (ct.IsCancellationRequested)
                        return;

                    for (var i = 0; i < users.Count; i++)
                    {
                        var user = users[i];
                        var isMember = groupMemberResults[i] != null;
                        var item = new InviteToGroupUserItem(
                            userItemAsset.CloneTree(),
                            groupId,
                            groupType,
                            new InviteToGroupUserItemViewModel(user, isMember, IsUserInvited(user.FirebaseUid)),
                            i == users.Count - 1,
                            userIsOwner,
                            ReScan);
                        userItems.Add(item.Root);
                    }
                }
                else
                {
                    // With no matches the list stays empty and only an info toast is shown.
                    new Toast(I18n.Get("SocialSearchByUserNameNoResults"), ToastStyle.Info).Show();
                }

                ReScan();

                // Checked again so that a search superseded during ReScan does not take focus.
                if (ct.IsCancellationRequested)
                    return;

                searchField.FocusInputField(true);
            }
            catch (Exception e)
            {
                // As in SetSuggested, a cancelled search shows no error toast.
                if (ct.IsCancellationRequested)
                    return;

                new Toast(I18n.Get("SocialSearchByUserNameError"), ToastStyle.Error).Show();
                Log.Warn("Error searching users: " + e.Message);
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Vertical chain: close, link, search field, then the invite buttons in list order.
            closeButton.Navigation(navigation)
                .Down(linkButton);

            linkButton.Navigation(navigation)
                .Up(closeButton)
                .Down(searchField);

            var navSearch = searchField.Root.Navigation(navigation);
            navSearch.Up(linkButton);

            // Only visible invite buttons are chained, so rows that show an Invited, Member or
            // Shared status are skipped.
            var inviteButtons = GetInviteButtons();
            if (inviteButtons.Count > 0)
            {
                navSearch.Down(inviteButtons[0]);

                for (int i = 0; i < inviteButtons.Count; i++)
                {
                    var currentButton = inviteButtons[i];
                    // The first button goes up to the search field; the last one gets null as its
                    // next element.
                    var prevElement = i > 0 ? inviteButtons[i - 1] : (VisualElement)searchField.Root;
                    var nextElement = (i < inviteButtons.Count - 1) ? inviteButtons[i + 1] : (VisualElement)null; 

                    currentButton.Navigation(navigation)
                        .Up(prevElement)
                        .Down(nextElement);
                }
            }

            // Focus starts on the close button.
            navigation.Default = closeButton; 
        }

        private List<Button> GetInviteButtons()
        {
            List<Button> result = new();
        
            foreach (var child in userItems.Children())
            {
                var btn = child.Q<Button>("InviteButton");
                // GetDisplay filters out buttons that a row hid because the user is a member, is
                // already invited or was just invited or shared with.
                if (btn != null && btn.GetDisplay())
                {
                    result.Add(btn);
                }
            }
        
            return result;
        }
    }
}
