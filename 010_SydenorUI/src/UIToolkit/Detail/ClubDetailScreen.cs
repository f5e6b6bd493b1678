/*
 * Shows one club's detail page: a header, the join, request and invitation controls, and the feed,
 * leaderboard and members widgets. SetAddress takes the club id and an optional feed post and
 * comment to scroll to, resets the shared cancellation source and starts LoadContent. LoadContent
 * stops minors with a dialog, then fetches the club, the pending-request flag, join permissions,
 * any invitation and its inviter, the first members and the user's own club on a background
 * thread. It then returns to the main thread and calls OnLoaded, which fills the views and picks
 * which controls to show from the membership, invitation and joinDenialReason state. Button
 * handlers call the social backend with the same cancellation token and mostly finish by switching
 * to the loading view. RequestContainerUpdate reloads with reload set to true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Social.Util;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.UIToolkit.Social;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Social.Club;
using Consts = Sydenor.UI.Common.Consts;
using Styles = Sydenor.UI.Common.Styles;

namespace Sydenor.UI.UIToolkit.Detail {
    using UIUtils = Sydenor.UI.Common.UIUtils;
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    /// <summary>
    /// A screen opened by address: its club id arrives through SetAddress, which must run before
    /// any data loads.
    /// </summary>
    public class ClubDetailScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen {
        /// <summary>
        /// Page size for the single members request (offset 0). The same list feeds both the
        /// leaderboard and the members widgets.
        /// </summary>
        private const int RequiredMembersForWidgets = 30;
        /// <summary>
        /// Sizes of the multi-action dropdown. The half values centre the dropdown on the button
        /// when the placement offset is computed in CreateMultiActionMenu.
        /// </summary>
        private const int DropdownWidth = 497;
        private const float DropdownHalfWidth = DropdownWidth / 2f;
        private const int DropdownHeight = 104;
        private const float DropdownHalfHeight = DropdownHeight / 2f;
        private const int DropdownHeightOffset = 10;

        /// <summary>
        /// Taken from the address. Every load, action and pushed sub-screen reads it.
        /// </summary>
        private string clubId;
        /// <summary>
        /// Post (and optional comment) to scroll to after the first load. ScrollToFeedItem sets
        /// both to null, so the scroll happens only once.
        /// </summary>
        private string feedPostToScroll;
        private string feedCommentToScroll;
        /// <summary>
        /// One source shared by the current load and by all button actions. ResetCts replaces it,
        /// which cancels whatever was running with the old token.
        /// </summary>
        private CancellationTokenSource cts;

        // Root elements
        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;
        private VisualElement content;
        
        // Header
        private VisualElement tags;
        /// <summary>
        /// Tag template read from the first child placed in Tags by the layout, before Tags is
        /// cleared. SetTags clones it for every tag.
        /// </summary>
        private VisualTreeAsset tagAsset;
        private RemoteImage logo;
        private RemoteImage logoBackground;
        private Label clubName;
        private Label clubNameTag;
        private DescriptionElement description;
        private Label members;
        private Label distance;
        private Label wKg;
        private Label focus;
        
        // Widgets
        private Button joinButton;
        private VisualElement joinInfo;
        private Label joinInfoLabel;
        private VisualElement waitingRequest;
        private Label waitingRequestLabel;
        private Button cancelRequestButton;
        private VisualElement invitation;
        private Label invitationText;
        private Button acceptInvitationButton;
        private Button rejectInvitationButton;
        private VisualElement joinedButtons;
        private Button chatButton;
        private Button inviteButton;
        private Button shareButton;
        private Button multiActionButton;
        private GroupFeedWidget feedWidget;
        private GroupApprovalStatusWidget groupApprovalStatus;
        private ScrollView scrollView;
        private SocialManager socialManager;
        private ClubLeaderboardWidget leaderboardWidget;
        private GroupMembersWidget membersWidget;
        
        /// <summary>
        /// Club detail from the last successful load. It stays null until OnLoaded receives
        /// non-null data, and the action handlers read its Id and RestrictionType.
        /// </summary>
        private ClubDetailData clubData;
        private bool requestPending;
        /// <summary>
        /// Null means the user has no pending invitation to this club. It is assigned only on the
        /// main thread after a load that was not cancelled.
        /// </summary>
        private GroupJoinRequestData invitationPendingData;
        private IPublicUserProfile inviterProfile;
        private IUserProfileManager userProfileManager;
        private List<GroupUserData> clubMembers;
        private SydenorUrlProvider urlProvider;

        /// <summary>
        /// True when the loaded ClubUserData has the Owner role. It selects the invite or share
        /// button, the menu entries and the leave-dialog behaviour.
        /// </summary>
        private bool isOwner;
        
        /// <summary>
        /// The club the user currently belongs to, from GetUserClubAsync. The join-error texts use
        /// it to tell whether the user owns that other club.
        /// </summary>
        private ClubDetailData userClubData;
        private GroupPermissionsData clubPermissions;
        /// <summary>
        /// Null when joining is allowed, or when no permissions were returned. Otherwise it holds
        /// the mapped reason why joining is refused.
        /// </summary>
        private GroupPermissionDenialReason? joinDenialReason;
        
        public IScreenAddress Address { get; private set; }

        #region Join permission logic checks

        /// <summary>
        /// These checks read joinDenialReason as set by the last load, so they reflect server state
        /// at load time, not at click time.
        /// </summary>
        private bool ClubIsFull() {
            return joinDenialReason == GroupPermissionDenialReason.GroupMemberLimit;
        }

        private bool MaxRequestsReached() {
            return joinDenialReason == GroupPermissionDenialReason.TooManyRequests;
        }

        private bool UserBanned() {
            // Both the blacklisted and the banned reason count as banned.
            return joinDenialReason is GroupPermissionDenialReason.UserBlacklisted or GroupPermissionDenialReason.UserBanned;
        }

        #endregion

        public override void OnEscape() {
            Close();
        }

        /// <summary>
        /// Resolves the social, URL and profile services from the IoC container once, before any
        /// view or load uses them.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            socialManager = IoC.Get<SocialManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }

        /// <summary>
        /// Binds every view by name or class with AssertQ, wires the widgets and retry button, and
        /// leaves the screen in the loading state until data arrives.
        /// </summary>
        protected override void LoadViews() {
            base.LoadViews();

            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            // The error, loading and content roots are found by class rather than by name. Only
            // one of them is displayed at a time.
            error = root.AssertQ(null, "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(null, "dynamic-loading");
            content = root.AssertQ(null, "dynamic-content");
            scrollView = root.AssertQ<ScrollView>("ContentScrollView");
            
            var header = root.AssertQ("Header");

            logoBackground = root.AssertQ<RemoteImage>("LogoBackground");
            logo = header.AssertQ<RemoteImage>("Logo");
            clubName = header.AssertQ<Label>("Name");
            clubNameTag = header.AssertQ<Label>("NameTag");
            description = new DescriptionElement(header.AssertQ("Description"));
            members = header.AssertQ<Label>("MembersLabel");
            distance = header.AssertQ<Label>("DistanceLabel");
            wKg = header.AssertQ<Label>("WKgLabel");
            focus = header.AssertQ<Label>("FocusLabel");
            tags = header.AssertQ("Tags");
            // Needs at least one child in Tags, because the template is taken from index 0.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();
            
            var buttons = root.AssertQ("Buttons");
            
            joinButton = buttons.AssertQ<Button>("Join");
            joinInfo = buttons.AssertQ<VisualElement>("JoinInfo");
            joinInfoLabel = joinInfo.AssertQ<Label>("JoinInfoLabel");
            waitingRequest = buttons.AssertQ<VisualElement>("WaitingRequest");
            waitingRequestLabel = waitingRequest.AssertQ<Label>("WaitingRequestLabel");
            cancelRequestButton = waitingRequest.AssertQ<Button>("CancelRequest");
            invitation = buttons.AssertQ<VisualElement>("Invitation");
            invitationText = invitation.AssertQ<Label>("InvitationLabel");
            acceptInvitationButton = invitation.AssertQ<Button>("Accept");
            rejectInvitationButton = invitation.AssertQ<Button>("Reject");
            joinedButtons = buttons.AssertQ<VisualElement>("JoinedButtons");
            chatButton = joinedButtons.AssertQ<Button>("Chat");
            inviteButton = joinedButtons.AssertQ<Button>("Invite");
            shareButton = joinedButtons.AssertQ<Button>("Share");
            multiActionButton = buttons.AssertQ<Button>("MultiAction");
            
            // Not stored. The constructor wires the button to scroll the view back to the start.
            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);

            var clubTable = root.AssertQ<VisualElement>("ClubTableContainer");
            feedWidget = new GroupFeedWidget(clubTable.AssertQ("ClubFeed"));
            groupApprovalStatus = new GroupApprovalStatusWidget(clubTable.AssertQ("GroupApprovalStatus"));
            // The lambdas read the clubId field when clicked, so they push the address of the club
            // that is currently loaded.
            leaderboardWidget = new ClubLeaderboardWidget(root.AssertQ("ClubLeaderboard"),
                () => Screens.Push(new ClubLeaderboardScreenAddress(clubId)));
            membersWidget = new GroupMembersWidget(
                root.AssertQ("ClubMembers"),
                () => Screens.Push(new GroupMembersScreenAddress(clubId, GroupType.Club)));

            // Retry cancels any running load through ResetCts and loads again with reload false,
            // so the loading view shows and a failure leads back to the error view.
            tryAgainButton.Clicked(() => {
                ResetCts();
                LoadContent(cts.Token, false).AsyncCall();
            });

            // Shown until SetAddress starts a load and OnLoaded or ShowError replaces it.
            ShowLoading();
        }

        /// <summary>
        /// The address and its analytics data are stored before validation, even when the address
        /// turns out to be of the wrong type.
        /// </summary>
        public void SetAddress(IScreenAddress address) {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            
            // Any address that is not a club detail address closes the screen without loading.
            if (address is not ClubDetailScreenAddress clubDetailScreenAddress) {
                Log.Error("Invalid address {address} for {screen}", address, nameof(ClubDetailScreen));
                Close();
                return;
            }
            
            clubId = clubDetailScreenAddress.ClubId;
            feedPostToScroll = clubDetailScreenAddress.FeedPostId;
            feedCommentToScroll = clubDetailScreenAddress.FeedCommentId;
            
            // Resetting first cancels a load still running for a previous address, so its late
            // result is dropped by the cancellation check in LoadContent.
            ResetCts();
            LoadContent(cts.Token, false).AsyncCall();
        }
        
        /// <summary>
        /// With reload false it shows the loading view and turns failures into the error view. With
        /// reload true it keeps the current view and only logs failures.
        /// </summary>
        private async Task LoadContent(CancellationToken ct, bool reload) {
            if (!reload) {
                ShowLoading();
            }
            
            try {
                // The profile is read first because minors are stopped here with the age dialog.
                // The return leaves the screen in the loading view.
                var userProfile = await userProfileManager.GetUserAsync(false, ct);
                var isMinor = userProfile.IsMinor();

                if (isMinor) {
                    ShowDialog(new AgeRestrictionDialog(), false);
                    return;
                }
                
                // The fetches below run off the main thread. No UI element may be touched until
                // MainThreadAsync further down.
                await Awaitable.BackgroundThreadAsync();
                
                var data = await socialManager.GetClubDetailAsync(clubId, ct);
                
                requestPending = await socialManager.HasPendingJoinRequestAsync(clubId, ct);
                
                // Getting the permissions before we can display any buttons
                clubPermissions = await socialManager.GetGroupPermissionsAsync(clubId, ct);
                // If CanJoin.Allowed is true the reason is null. If Allowed is false with a
                // member-limit reason, ClubIsFull becomes true. If no permissions came back, the
                // reason is null as well.
                joinDenialReason = clubPermissions?.CanJoin.Allowed == true
                    ? null
                    : clubPermissions?.CanJoin.Reason.ToGroupPermissionDenialReason();
                
                var localInvitationPendingData = await socialManager.GetPendingInvitationByGroupIdAsync(clubId, ct);
                    
                // The inviter is looked up only when the invitation names one. An empty or null
                // InvitedBy leaves the profile null and the invitation text gets a null username.
                IPublicUserProfile localInviterProfile = null;
                if (localInvitationPendingData is {InvitedBy: not null and not "" }) {
                    localInviterProfile = await userProfileManager.GetByUidAsync(localInvitationPendingData.InvitedBy);
                }

                // Unlike the invitation fields, clubMembers, userClubData, requestPending and
                // clubPermissions are written here before the cancellation check below.
                var localMembersData = await socialManager.GetGroupMembersAsync(clubId, RequiredMembersForWidgets, 0, ct: ct);
                clubMembers = localMembersData;
                userClubData = await socialManager.GetUserClubAsync(ct);
                
                // Back on the main thread before any field used by the UI changes or any view is
                // touched.
                await Awaitable.MainThreadAsync();
                
                // A newer load or a reset cancelled this token, so this result is dropped and the
                // newer load renders instead.
                if (ct.IsCancellationRequested) {
                    return;
                }

                invitationPendingData = localInvitationPendingData;
                inviterProfile = localInviterProfile;
                OnLoaded(data, reload);
            }
            catch (OperationCanceledException) {
            }
            catch (Exception e) {
                Log.Error(e, "Failed to load club detail data for club {ClubId}", clubId);

                // The failure may surface on the background thread, so the code switches back
                // before showing the error view. Reloads only log.
                if (!reload) {
                    await Awaitable.MainThreadAsync();
                    ShowError();
                }
            }
        } 

        /// <summary>
        /// Fills the header and widgets and decides which action controls are visible. Null data
        /// behaves like a failed load.
        /// </summary>
        private void OnLoaded(ClubDetailData data, bool reload) {
            if (data == null) {
                if (!reload) {
                    ShowError();
                }
                Log.Warn("Failed to load club detail data.");
                return;
            }

            clubData = data;
            
            SetTags(data);
            logo.Url = data.LogoUrl;
            logoBackground.Url = data.LogoUrl;
            // The name is shown upper-cased and the tag gets a leading '#', so tag "ABC" is shown
            // as "#ABC".
            clubName.text = data.Name.ToUpper();
            clubNameTag.text = $"#{data.Tag}";
            description.SetText(data.Description);
            
            members.text = I18n.Get("SocialMemberCount", data.MembersCount);
            // These three labels are always cleared. No loaded value fills them.
            distance.text = "";
            wKg.text = "";
            focus.text = "";
            
            // Approval-only clubs label the button as a request to join. Every other restriction
            // type uses the plain join text.
            joinButton.text = data.RestrictionType == GroupRestrictionType.ApprovalOnly 
                ? I18n.Get("SocialRequestToJoinButton").ToUpper() 
                : I18n.Get("SocialJoinButton").ToUpper();

            // Membership is defined only by the presence of ClubUserData on the loaded club.
            var isMember = data.ClubUserData != null;
            isOwner = data.ClubUserData is { UserRole: GroupUserRole.Owner };
            var hasInvitation = invitationPendingData is not null;
            
            // Action controls exist only for approved clubs. Example: a non-member with no pending
            // request or invitation and a member-limit reason gets the join button hidden and
            // joinInfo shown with the club-full text. A banned user with no other reason still
            // sees the join button, but soft-disabled, and joinInfo stays hidden.
            if (data.ApprovalStatus == GroupApprovalStatus.Approved) {
                // Join related visual elements - Requirement: Are not a member
                joinButton.SetDisplay(!isMember && !requestPending && !hasInvitation && !ClubIsFull() && !MaxRequestsReached());
                joinButton.SetSoftEnabled(!UserBanned());
                
                joinInfo.SetDisplay(!isMember && !requestPending && !hasInvitation 
                                                 && (ClubIsFull() || MaxRequestsReached()) && !UserBanned());
                if (joinInfo.GetDisplay()) {
                    joinInfoLabel.text = ClubIsFull() 
                        ? I18n.Get("SocialJoinInfoClubFull") 
                        : I18n.Get("SocialJoinInfoMaxRequestsReached");
                }
                
                // The waiting text follows the denial reason: club full first, then banned,
                // otherwise the plain pending text.
                waitingRequest.SetDisplay(!isMember && requestPending && !hasInvitation);
                if (waitingRequest.GetDisplay()) {
                    waitingRequestLabel.text = ClubIsFull() 
                        ? I18n.Get("SocialJoinInfoClubFull") 
                        : (UserBanned() ? I18n.Get("SocialJoinInfoBlacklisted") : I18n.Get("SocialClubJoinRequestPendingText"));
                }
                
                // An invitation replaces both the join button and the waiting-request view. All
                // three require hasInvitation to be false.
                invitation.SetDisplay(!isMember && hasInvitation);

                joinedButtons.SetDisplay(isMember);
                inviteButton.SetDisplay(isOwner);
                shareButton.SetDisplay(!isOwner);
                // The menu is always offered on approved clubs. Its entries depend on ownership
                // and membership.
                multiActionButton.SetDisplay(true);
                CreateMultiActionMenu(isMember);
            } else {
                joinButton.SetDisplay(false);
                joinInfo.SetDisplay(false);
                waitingRequest.SetDisplay(false);
                invitation.SetDisplay(false);
                joinedButtons.SetDisplay(false);
                multiActionButton.SetDisplay(false);
            }
            
            // Set whenever an invitation exists, even when the invitation view is hidden because
            // the club is not approved.
            if (hasInvitation) {
                var invitedBy = inviterProfile?.Username;
                invitationText.text = I18n.Get("SocialInvitationText", invitedBy);
            }

            // The feed gets data in every approval state but is displayed only for approved clubs.
            // The last argument is true when the club is full or the request limit is reached.
            feedWidget.SetData(isMember, clubId, isOwner, GroupType.Club, true, ClubIsFull() || MaxRequestsReached()).AsyncCall();
            feedWidget.SetDisplay(data.ApprovalStatus == GroupApprovalStatus.Approved);
            // Both widgets use the clubMembers list fetched in LoadContent, limited to
            // RequiredMembersForWidgets entries.
            LoadLeaderboard(data.ApprovalStatus == GroupApprovalStatus.Approved);
            LoadMembers(data.ApprovalStatus == GroupApprovalStatus.Approved);
            groupApprovalStatus.Set(data.Id, data.ApprovalStatus, GroupType.Club);

            // Action buttons
            joinButton.AsyncClicked(HandleJoinClubAsync, "join-button");
            // The lambda reads clubData.Id at click time, so it targets the club loaded most
            // recently.
            cancelRequestButton.AsyncClicked(() => CancelRequestButton_Clicked(clubData.Id), "cancel-request-button");
            acceptInvitationButton.AsyncClicked(AcceptInvitationButton_Clicked, "accept-invitation-button");
            rejectInvitationButton.AsyncClicked(RejectInvitationButton_Clicked, "reject-invitation-button");
            // Owners and non-owners both open the invite dialog, through the invite button and the
            // share button respectively, matching the visibility set above.
            if (isOwner) {
                inviteButton.Clicked(ShowInviteToClubDialog, "invite-button");
            } else {
                shareButton.Clicked(ShowInviteToClubDialog, "share-button");
            }

            chatButton.Clicked(OpenChat, "chat-button");
            
            // Scrolling happens only on the first load, for members, when a post id came with the
            // address. ScrollToFeedItem then reveals the content itself, waiting for the feed to
            // initialise if needed. Every other case shows the content at once.
            if (!string.IsNullOrEmpty(feedPostToScroll) && isMember && !reload) {
                if (feedWidget.IsInitialized) {
                    ScrollToFeedItem().AsyncCall();
                } else {
                    feedWidget.OnInitialized += () => ScrollToFeedItem().AsyncCall();
                }
            }
            else {
                ShowContent();
            }
        }

        /// <summary>
        /// The three view switches each display exactly one of content, error and loading, then
        /// call ReScan. SetUpNavigation builds its links from whichever of the three is displayed.
        /// </summary>
        public void ShowError() {
            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            ReScan();
        }

        private void ShowLoading() {
            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            ReScan();
        }

        private void ShowContent() {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            ReScan();
        }

        /// <summary>
        /// Members see one tag for the club's approval status. Non-members see one tag for the
        /// restriction type. Enum values not listed in either switch leave Tags empty.
        /// </summary>
        private void SetTags(ClubDetailData data) {
            tags.Clear();

            if (data.ClubUserData is not null) {
                switch (data.ApprovalStatus) {
                    case GroupApprovalStatus.Approved:
                        tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("JoinedTag"),
                            Consts.Colors.Design3.NonContextual.Eucalyptus.Default, 
                            Consts.Colors.Design3.Text.OnColor, 
                            "Images/Vector/icon-yes", Consts.Colors.Design3.Text.OnColor).Root);
                        break;
                    case GroupApprovalStatus.Pending:
                        tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("PendingTag"),
                            Consts.Colors.Design3.NonContextual.JeansBlue.Default,
                            Consts.Colors.Design3.NonContextual.DarkInkBlue.Default).Root);
                        break;
                    case GroupApprovalStatus.Rejected:
                        tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("RejectedTag"),
                            Consts.Colors.Design3.NonContextual.CrimsonRed.Default,
                            Consts.Colors.Design3.Text.Default).Root);
                        break;
                }
            }
            else {
                switch (data.RestrictionType) {
                    case GroupRestrictionType.None:
                        tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("SocialClubOpen"),
                            Consts.Colors.Design3.Background.Canvas, null,
                            "Images/Vector/icon-unlock").Root);
                        break;
                    case GroupRestrictionType.ApprovalOnly:
                        tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("SocialClubApprovalRequired"),
                            Consts.Colors.Design3.Background.Canvas, null,
                            "Images/Vector/icon-eye").Root);
                        break;
                }
            }
        }

        /// <summary>
        /// Open clubs are joined directly, and approval-only clubs get a join request. Any other
        /// restriction type makes no call but still shows the loading view.
        /// </summary>
        private async Task HandleJoinClubAsync() {
            try {
                switch (clubData.RestrictionType) {
                    case GroupRestrictionType.None: {
                        await socialManager.JoinClubAsync(clubData.Id, cts.Token);
                        break;
                    }
                    case GroupRestrictionType.ApprovalOnly: {
                        await socialManager.JoinGroupRequestAsync(clubData.Id, cts.Token);
                        break;
                    }
                }

                ShowLoading();
            }
            catch (SocialException e) {
                // Only these three reasons have special handling. Any other SocialException shows
                // the error view, and exceptions of other types leave this method.
                if (e.ErrorType is not (GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup 
                                       or GroupPermissionDenialReason.PendingRequestExists
                                       or GroupPermissionDenialReason.GroupMemberLimit)) {
                    ShowError();
                    return;
                }

                // A full club is handled by reloading in place (reload true), so the next OnLoaded
                // shows the club-full info instead of a dialog.
                if (e.ErrorType == GroupPermissionDenialReason.GroupMemberLimit) {
                    ShowLoading();
                    LoadContent(cts.Token, true).AsyncCall();
                    return;
                }
                
                // The two remaining reasons open a dialog whose action resolves the conflict and
                // then retries the join.
                ShowJoinErrorDialog(e, GetJoinErrorTitleText(e.ErrorType),
                    GetJoinErrorDialogMessage(e), GetJoinErrorActionButtonText(e),
                    GetJoinErrorCancelButtonText(e.ErrorType));
            }
        }

        /// <summary>
        /// Finds the group that blocks the join: the user's current club for the other-club reason,
        /// or the group of the pending request. Other reasons return an empty string.
        /// </summary>
        private async Task<string> GetJoinErrorTargetId(GroupPermissionDenialReason errorType) {
            switch (errorType) {
                case GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup:
                    var data = await socialManager.GetUserClubAsync(cts.Token);
                    return data?.Id;
                case GroupPermissionDenialReason.PendingRequestExists:
                    var request = await socialManager.GetPendingRequestAsync(cts.Token);
                    return request?.GroupId;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Users who own their current club get a separate title, because they cannot just leave it
        /// from here.
        /// </summary>
        private string GetJoinErrorTitleText(GroupPermissionDenialReason errorType) {
            var isOwnerOfClub = userClubData is { ClubUserData.UserRole: GroupUserRole.Owner };
            return errorType switch {
                GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup => isOwnerOfClub 
                    ? I18n.Get("SocialClubOwnerOfAClubTitle") 
                    : I18n.Get("SocialAlreadyInClubDialogTitle"),
                GroupPermissionDenialReason.PendingRequestExists => I18n.Get("SocialPendingRequestDialogTitle"),
                _ => "",
            };
        }

        /// <summary>
        /// The message is chosen by error reason and then by the operation name carried by the
        /// exception. Unknown operations or reasons give an empty string.
        /// </summary>
        private string GetJoinErrorDialogMessage(SocialException exception) {
            var isOwnerOfClub = userClubData is { ClubUserData.UserRole: GroupUserRole.Owner };
            return exception.ErrorType switch {
                GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup => exception.Operation switch {
                    "joinGroup" => isOwnerOfClub 
                        ? I18n.Get("SocialLeaveClubToJoinWhenOwnerOfOtherClubDialogText")
                        : I18n.Get("SocialLeaveClubToJoinDialogText"),
                    "submitJoinRequest" => isOwnerOfClub 
                        ? I18n.Get("SocialLeaveClubToSendRequestWhenOwnerOfOtherClubDialogText")
                        : I18n.Get("SocialLeaveClubToSendJoinRequestDialogText"),
                    "acceptInvitation" => isOwnerOfClub 
                        ? I18n.Get("SocialLeaveClubToAcceptInvitationWhenOwnerOfOtherClubDialogText")
                        : I18n.Get("SocialLeaveClubToAcceptInvitationDialogText"),
                    _ => "",
                },
                GroupPermissionDenialReason.PendingRequestExists => exception.Operation switch {
                    "joinGroup" => I18n.Get("SocialCancelRequestToJoinDialogText"),
                    "submitJoinRequest" => I18n.Get("SocialCancelRequestToSendRequestDialogText"),
                    "acceptInvitation" => I18n.Get("SocialCancelRequestToAcceptInvitationDialogText"),
                    _ => "",
                },
                _ => "",
            };
        }

        /// <summary>
        /// For owners of another club every operation offers the go-to-web button. Non-owners get a
        /// leave-or-cancel-and-retry label that matches the operation.
        /// </summary>
        private string GetJoinErrorActionButtonText(SocialException exception) {
            var isOwnerOfClub = userClubData is { ClubUserData.UserRole: GroupUserRole.Owner };
            return exception.ErrorType switch {
                GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup => exception.Operation switch {
                    "joinGroup" => isOwnerOfClub 
                        ? I18n.Get("SocialLeaveClubDialogGoToWebButton")
                        : I18n.Get("SocialLeaveClubAndJoinButton"),
                    "submitJoinRequest" => isOwnerOfClub 
                        ? I18n.Get("SocialLeaveClubDialogGoToWebButton")
                        : I18n.Get("SocialLeaveClubAndSendRequestButton"),
                    "acceptInvitation" => isOwnerOfClub 
                        ? I18n.Get("SocialLeaveClubDialogGoToWebButton")
                        : I18n.Get("SocialLeaveClubAndAcceptButton"),
                    _ => "",
                },
                GroupPermissionDenialReason.PendingRequestExists => exception.Operation switch {
                    "joinGroup" => I18n.Get("SocialCancelRequestAndJoinButton"),
                    "submitJoinRequest" => I18n.Get("SocialCancelRequestAndSendRequestButton"),
                    "acceptInvitation" => I18n.Get("SocialCancelRequestAndAcceptButton"),
                    _ => "",
                },
                _ => "",
            };
        }

        /// <summary>
        /// Only the two dialog reasons have a cancel label. Any other reason gives an empty string.
        /// </summary>
        private string GetJoinErrorCancelButtonText(GroupPermissionDenialReason errorType) {
            return errorType switch {
                GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup => I18n.Get("CancelButton").ToUpper(),
                GroupPermissionDenialReason.PendingRequestExists => I18n.Get("SocialCloseButton"),
                _ => "",
            };
        }

        /// <summary>
        /// Leaves the given group, passing true to LeaveGroupAsync. A SocialException shows the
        /// error view, while other exceptions reach the caller.
        /// </summary>
        private async Task LeaveClubButton_Clicked(string userClub) {
            try {
                await socialManager.LeaveGroupAsync(userClub, true, cts.Token);
                ShowLoading();
            }
            catch (SocialException) {
                ShowError();
            }
        }

        /// <summary>
        /// The highlighted button runs the resolve-and-retry handler. The alternative button has no
        /// callback.
        /// </summary>
        private void ShowJoinErrorDialog(SocialException exception, string title, string message, 
            string actionButtonText, string closeButtonText) {
            Screens.ShowUitkDialog(new SimpleUitkDialog(title, message, new[] {
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight, 
                    actionButtonText, () => HandleJoinErrorDialogActionButton(exception).AsyncCall()),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Alternative, 
                    closeButtonText),
            }), true);
        }

        /// <summary>
        /// Example: PendingRequestExists on "joinGroup" cancels the request for the other group,
        /// then calls HandleJoinClubAsync again. An owner of another club only gets the web page
        /// and returns without any retry. The join button is soft-disabled first.
        /// </summary>
        private async Task HandleJoinErrorDialogActionButton(SocialException exception) {
            joinButton.SetSoftEnabled(false);
            switch (exception.ErrorType) {
                case GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup: 
                    if (userClubData is { ClubUserData.UserRole: GroupUserRole.Owner }) {
                        await OpenWebForClubDetail(userClubData.Id);
                        return;
                    }

                    var id = await GetJoinErrorTargetId(exception.ErrorType);
                    await LeaveClubButton_Clicked(id);
                    break;
                case GroupPermissionDenialReason.PendingRequestExists:
                    var groupId = await GetJoinErrorTargetId(exception.ErrorType);
                    await CancelRequestButton_Clicked(groupId);
                    break;
            }

            // The retry follows the resolution step even if that step showed the error view,
            // because LeaveClubButton_Clicked catches SocialException instead of throwing.
            switch (exception.Operation) {
                case "joinGroup":
                case "submitJoinRequest":
                    await HandleJoinClubAsync();
                    break;
                case "acceptInvitation":
                    await AcceptInvitationButton_Clicked();
                    break;
            }
        }

        /// <summary>
        /// Owners cannot leave from here. Their danger button opens the club on the web instead of
        /// leaving.
        /// </summary>
        private void ShowLeaveDialog() {
            Tooltip.Target = null;
            Screens.ShowUitkDialog(new SimpleUitkDialog(
                isOwner ? I18n.Get("SocialLeaveClubDialogWhenOwnerTitle") : I18n.Get("SocialLeaveClubDialogTitle"), 
                isOwner ? I18n.Get("SocialLeaveClubDialogWhenOwnerText") : I18n.Get("SocialLeaveClubDialogText"),
                new[] {
                    new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, I18n.Get("SocialStayButton")),
                    new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Danger,
                        isOwner ? I18n.Get("SocialLeaveClubDialogGoToWebButton") : I18n.Get("SocialLeaveButton"), () => {
                            HandleLeaveDialogButtonAction().AsyncCall();
                        })
                }
            ), true);
        }

        private async Task HandleLeaveDialogButtonAction() {
            if (isOwner) {
                await OpenWebForClubDetail(clubId);
            }
            else {
                await LeaveClubButton_Clicked(clubId);
            }
        }

        /// <summary>
        /// This local isOwner hides the field and is recomputed from clubData at click time.
        /// </summary>
        private void ShowInviteToClubDialog() {
            Tooltip.Target = null;

            var isOwner = clubData.ClubUserData is {UserRole: GroupUserRole.Owner};
            Screens.ShowUitkDialog(new InviteToGroupDialog(clubId, GroupType.Club, isOwner), false);
        }

        /// <summary>
        /// No exception handling here. A failed cancel reaches the button wrapper or
        /// HandleJoinErrorDialogActionButton.
        /// </summary>
        private async Task CancelRequestButton_Clicked(string clubDataId) {
            await socialManager.CancelGroupJoinRequestByGroupIdAsync(clubDataId, cts.Token);
            ShowLoading();
        }

        /// <summary>
        /// Needs a loaded invitation, because invitationPendingData.Id identifies the invitation
        /// being accepted.
        /// </summary>
        private async Task AcceptInvitationButton_Clicked() {
            try {
                await socialManager.AcceptGroupInvitationAsync(clubData.Id, invitationPendingData.Id, cts.Token);
                ShowLoading();
            }
            catch (SocialException e) {
                // A full club and a ban are reported by toast, the two conflict reasons reuse the
                // join-error dialog, and every other reason shows the error view.
                switch (e.ErrorType) {
                    case GroupPermissionDenialReason.GroupMemberLimit: 
                        new Toast(I18n.Get("SocialJoinInfoClubFull"), Styles.ToastStyle.Error)
                            .Show(null, true);
                        break;
                    case GroupPermissionDenialReason.UserBlacklisted:
                    case GroupPermissionDenialReason.UserBanned:
                        new Toast(I18n.Get("SocialJoinInfoBlacklisted"), Styles.ToastStyle.Error)
                            .Show(null, true);
                        break;
                    case GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup:
                    case GroupPermissionDenialReason.PendingRequestExists:
                        ShowJoinErrorDialog(e, GetJoinErrorTitleText(e.ErrorType),
                            GetJoinErrorDialogMessage(e), GetJoinErrorActionButtonText(e),
                            GetJoinErrorCancelButtonText(e.ErrorType));
                        break;
                    default:
                        ShowError();
                        break;
                }
            }
        }

        private async Task RejectInvitationButton_Clicked() {
            // A non-null result counts as success. Null shows the error view.
            var declineResult = await socialManager.DeclineGroupInvitationAsync(clubData.Id, invitationPendingData.Id, cts.Token);

            if (declineResult != null) {
                ShowLoading();

                return;
            }

            ShowError();
        }

        /// <summary>
        /// Without an external browser the public club URL is shown as a QR dialog. Otherwise the
        /// authenticated URL is opened, and the public URL is opened instead if building that URL
        /// throws.
        /// </summary>
        private async Task OpenWebForClubDetail(string clubId) {
            if (!AppConfig.CanUseExternalBrowser) {
                var qrDialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        urlProvider.GetPublicUrl(RidersPortalAuthUrl.ClubDetail.ToPublic(), clubId).ToString(),
                        I18n.Get("RidersPortalQRDialogTitle")));

                ShowDialog(qrDialog, true);
                
                return;
            }
            
            try {
                UIUtils.OpenUrl(await urlProvider.GetAuthUrl(RidersPortalAuthUrl.ClubDetail, clubId));
            }
            catch {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.ClubDetail.ToPublic(), clubId));
            }
        }

        /// <summary>
        /// The leaderboard gets the whole source, while the members widget below gets only its
        /// token. Both use the current cts, so ResetCts cancels their work too.
        /// </summary>
        private void LoadLeaderboard(bool display) {
            leaderboardWidget.SetDisplay(display);
            if (display) {
                leaderboardWidget.SetData(clubMembers, cts);
            }
        }
        
        private void LoadMembers(bool display) {
            membersWidget.SetDisplay(display);
            if (display) {
                membersWidget.SetData(clubMembers, I18n.Get("SocialClubMembersTitle"),
                    clubData.ClubUserData != null, cts.Token);
            }
        }

        /// <summary>
        /// The chat screen is created and given the loaded club before it is pushed.
        /// </summary>
        private void OpenChat() {
            var chatScreen = Screens.Create<ClubChatScreen>();
            chatScreen.SetClub(clubData);
            
            Screens.Push(chatScreen);
        }

        /// <summary>
        /// Four parallel lists must stay the same length and order, because the selected index runs
        /// the handler at the same position. Owners get [Edit, Leave], other members get [Report,
        /// Leave], non-members get [Report].
        /// </summary>
        private void CreateMultiActionMenu(bool isMember) {
            var actionsTitles = new List<string>();
            var actionsIcons = new List<string>();
            var actionsColors = new List<Color?>();
            var multiActionsHandlers = new List<Action>();
            
            if (isOwner) {
                actionsTitles.Add(I18n.Get("SocialEditButton"));
                actionsIcons.Add("Images/Design3/icon-edit");
                actionsColors.Add(null);
                multiActionsHandlers.Add(() => {
                    multiActionButton.FireAnalytics("club-action-button/edit-club");
                    OpenWebForClubDetail(clubId).AsyncCall();
                });
            }
            else {
                actionsTitles.Add(I18n.Get("SocialReportClubTitle"));
                actionsIcons.Add("Images/Design3/icon-feedback");
                actionsColors.Add(null);
                multiActionsHandlers.Add(() => {
                    multiActionButton.FireAnalytics("club-action-button/report-club");
                    SocialReportingUtils.ShowReportDialog(I18n.Get("SocialReportClubTitle"),
                        I18n.Get("SocialReportClubDescription"), I18n.Get("SocialReportSendButton"),
                        reportText => ReportClub(reportText).AsyncCall());
                });
            }
            
            if (isMember) {
                actionsTitles.Add(I18n.Get("SocialLeaveClubButton"));
                actionsIcons.Add("Images/Design3/icon-logout-alt");
                actionsColors.Add(Consts.Colors.Design3.Text.Negative);
                multiActionsHandlers.Add(() => {
                    multiActionButton.FireAnalytics("club-action-button/leave-club");
                    ShowLeaveDialog();
                });
            }
            
            var multiActionDropdown = new DropdownList(multiActionButton, DropdownWidth, "club-multi-action");

            multiActionDropdown.OptionHeight = DropdownHeight;
            multiActionDropdown.SetTextIconOptions(actionsTitles, actionsIcons, -1, actionsColors);
            // The offset is computed at click time because resolvedStyle has the button's size
            // only after layout. Example: a 100×80 button gives x = 248.5 − 50 = 198.5 and y = 52
            // − 40 + 10 = 22.
            multiActionButton.Clicked(() => {
                multiActionDropdown.PlacementOffset = new Vector2(DropdownHalfWidth - multiActionButton.resolvedStyle.width / 2f,
                    DropdownHalfHeight - multiActionButton.resolvedStyle.height / 2f + DropdownHeightOffset);
                ShowDropdown(multiActionDropdown, null);
            }, "club-action-button");
            // Index i maps straight to multiActionsHandlers[i], in the order the entries were
            // added above.
            multiActionDropdown.OnSelect = i => {
                multiActionsHandlers[i]();
            };
        }

        /// <summary>
        /// A null report id and a thrown exception both end in the error toast. Only a non-null id
        /// shows the success dialog.
        /// </summary>
        private async Task ReportClub(string reportText) {
            try {
                var reportId = await socialManager.CreateReportAsync(ReportSubjectType.Group, clubId, reportText);
                
                if (reportId == null) {
                    SocialReportingUtils.ShowReportErrorToastMessage();
                    return;
                } 

                SocialReportingUtils.ShowSuccessfulReportDialog();
            } catch(Exception e) {
                Log.Error(e, "Failed to report club {ClubId}", clubId);
                SocialReportingUtils.ShowReportErrorToastMessage();
            }   
        }


        /// <summary>
        /// The ids are cleared before scrolling so later reloads do not scroll again. The content
        /// is shown before the scroll starts so the target item has a layout.
        /// </summary>
        private async Task ScrollToFeedItem() {
            var itemToScroll = await feedWidget.FindItem(feedPostToScroll, feedCommentToScroll);
            
            feedPostToScroll = null;
            feedCommentToScroll = null;

            ShowContent();

            await scrollView.ScrollToItemAndHighlight(itemToScroll, 30f, 2f, cts: cts.Token);
        }

        /// <summary>
        /// Navigation links depend on which root view is displayed. Loading links only the menu and
        /// status bar, error adds the retry button, and content wires every action button and
        /// widget.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation) {
            if (loading.GetDisplay()) {
                statusBar.NestedNavigation(navigation, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar);
                    
                navigation.Default = contentMenu;
                
                return;
            }
            
            if (error.GetDisplay()) {
                statusBar.NestedNavigation(navigation, down: tryAgainButton, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar.Or(tryAgainButton));
                
                tryAgainButton.Navigation(navigation).Up(statusBar).Left(contentMenu);
                
                navigation.Default = tryAgainButton;
                
                return;
            }
            
            statusBar.NestedNavigation(navigation, down: content, left: contentMenu);
            contentMenu.NestedNavigation(navigation, right: statusBar.Or(content));
            
            navigation.Default = contentMenu;

            // Each join-area control links up to the status bar, left to the menu, right to its
            // neighbour or the multi-action button, and down to the leaderboard.
            joinButton.Navigation(navigation).Up(statusBar).Left(contentMenu).Right(multiActionButton).Down(leaderboardWidget);
            cancelRequestButton.Navigation(navigation).Up(statusBar).Left(contentMenu).Right(multiActionButton).Down(leaderboardWidget);
            acceptInvitationButton.Navigation(navigation).Up(statusBar).Left(contentMenu).Right(rejectInvitationButton).Down(leaderboardWidget);
            rejectInvitationButton.Navigation(navigation).Up(statusBar).Left(acceptInvitationButton).Right(multiActionButton).Down(leaderboardWidget);
            
            // Or chains combine alternative targets, because only some of these buttons are
            // displayed in any one state.
            var inviteOrShareOption = inviteButton.Or(shareButton);
            var joinButtonSelectableOption = joinButton.Or(cancelRequestButton).Or(rejectInvitationButton).Or(inviteOrShareOption);
            chatButton.Navigation(navigation).Up(statusBar).Left(contentMenu).Right(inviteOrShareOption).Down(feedWidget);
            inviteButton.Navigation(navigation).Up(statusBar).Left(chatButton).Right(multiActionButton).Down(feedWidget);
            shareButton.Navigation(navigation).Up(statusBar).Left(chatButton).Right(multiActionButton).Down(feedWidget);
            multiActionButton.Navigation(navigation).Up(statusBar).Left(joinButtonSelectableOption).Down(feedWidget);

            // The description and the widgets below link upward to whichever action button of this
            // set can take focus.
            var membersSelectableOption = UitkNavigationExtensions.TargetOptions(joinButton, cancelRequestButton, acceptInvitationButton, inviteButton, shareButton, chatButton, multiActionButton);
            description.AutoNestedNavigation(navigation, statusBar, membersSelectableOption, contentMenu);

            var descriptionWidgets = membersSelectableOption.Or(statusBar);
            groupApprovalStatus.AutoNestedNavigation(navigation, statusBar.Root);
            feedWidget.SetUpNavigation(navigation, descriptionWidgets, leaderboardWidget);
            leaderboardWidget.AutoNestedNavigation(navigation, descriptionWidgets, membersWidget, feedWidget);
            membersWidget.AutoNestedNavigation(navigation, leaderboardWidget, default, feedWidget);
        }

        /// <summary>
        /// Cancels and disposes the old source before creating the new one. Anything still holding
        /// the old token sees cancellation and stops.
        /// </summary>
        private void ResetCts() {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Marks the address to skip its cache and reloads with reload true, so the current view
        /// stays until the new data arrives.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate() {
            Address.WithCacheOmit(true);

            ResetCts();
            LoadContent(cts.Token, true).AsyncCall();
        }
    }
}
