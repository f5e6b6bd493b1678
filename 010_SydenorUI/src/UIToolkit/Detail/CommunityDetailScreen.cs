/*
 * Loads one community and shows it as a detail page: header, status tag, join/share/action
 * buttons, feed, approval status and a members preview. SetAddress reads the community id and an
 * optional feed post and comment from the address, then starts LoadContent. LoadContent checks the
 * user's age, fetches detail, members and permissions on a background thread, and returns to the
 * main thread to hand them to OnLoaded. Three Show methods switch between the loading, error and
 * content views, and SetUpNavigation builds its focus graph from whichever one is displayed.
 * Loads, join/leave calls, the members widget and scrolling all share the cts field, which
 * ResetCts replaces before each load.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PeldaRia.Utils.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Community.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Util;
using Caliburn.Micro;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using UnityEngine;
using Sydenor.UI.Common.Content.Screens;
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
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Social.Club;
using Consts = Sydenor.UI.Common.Consts;
using Color = UnityEngine.Color;

namespace Sydenor.UI.UIToolkit.Detail
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    public class CommunityDetailScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
    {
        public IScreenAddress Address { get; private set; }

        /// <summary>
        /// Passed to GetGroupMembersAsync as the second argument, with 0 after it, so only a small
        /// batch of members is fetched for the preview widget.
        /// </summary>
        private const int RequiredMembersForWidgets = 5;

        private const int DropdownWidth = 497;

        /// <summary>
        /// 497 / 2 = 248.5. Used with DropdownHalfHeight (104 / 2 = 52) to centre the dropdown's
        /// placement on the multi-action button.
        /// </summary>
        private const float DropdownHalfWidth = DropdownWidth / 2f;

        private const int DropdownHeight = 104;

        private const float DropdownHalfHeight = DropdownHeight / 2f;

        private const int DropdownHeightOffset = 10;

        private string communityId;
        /// <summary>
        /// Set from the address, then cleared by ScrollToFeedItem, so the scroll to a post happens
        /// at most once per address.
        /// </summary>
        private string feedPostToScroll;
        private string feedCommentToScroll;
        /// <summary>
        /// Shared by every async call on this screen. ResetCts cancels and replaces it, so work
        /// tied to the old token stops when a new load starts.
        /// </summary>
        private CancellationTokenSource cts;

        private Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu contentMenu;
        private StatusBar statusBar;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;
        private VisualElement content;
        private VisualElement tags;
        private VisualTreeAsset tagAsset;
        private RemoteImage logo;
        private RemoteImage headerBackground;
        private Label communityName;
        private DescriptionElement description;
        private Label members;
        private Button joinButton;
        private Button shareButton;
        private Button multiActionButton;
        private GroupFeedWidget feedWidget;
        private GroupApprovalStatusWidget groupApprovalStatus;
        private ScrollView scrollView;

        private SocialManager socialManager;
        private Sydenor.UI.UIToolkit.Social.GroupMembersWidget membersWidget;
        private IUserProfileManager userProfileManager;
        private CommunityDetailData communityData;
        private List<GroupUserData> communityMembers;
        private SydenorUrlProvider urlProvider;
        private GroupPermissionsData communityPermissions;
        /// <summary>
        /// Computed in OnLoaded. It decides whether the leave dialog opens the web page and whether
        /// the report option is offered.
        /// </summary>
        private bool isOwner;
        
        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();
            // Services are resolved once from the Caliburn.Micro IoC container and kept for the
            // screen's lifetime.
            socialManager = IoC.Get<SocialManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            contentMenu = new Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            error = root.AssertQ(null, "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(null, "dynamic-loading");
            content = root.AssertQ(null, "dynamic-content");
            scrollView = root.AssertQ<ScrollView>("ContentScrollView");

            VisualElement header = root.AssertQ("Header");
            headerBackground = root.AssertQ<RemoteImage>("HeaderBackground");
            logo = header.AssertQ<RemoteImage>("Logo");
            communityName = header.AssertQ<Label>("Name");
            description = new DescriptionElement(header.AssertQ("Description"));
            members = header.AssertQ<Label>("MembersLabel");
            tags = header.AssertQ("Tags");
            // The first child of Tags in the layout acts as the template for every tag, then is
            // removed. The layout must therefore contain at least one child there, or the indexer
            // fails.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();

            VisualElement buttons = root.AssertQ("Buttons");
            joinButton = buttons.AssertQ<Button>("Join");
            shareButton = buttons.AssertQ<Button>("Share");
            multiActionButton = buttons.AssertQ<Button>("MultiAction");

            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);

            VisualElement tableContainer = root.AssertQ<VisualElement>("TableContainer");
            feedWidget = new GroupFeedWidget(tableContainer.AssertQ("CommunityFeed"));
            groupApprovalStatus = new GroupApprovalStatusWidget(tableContainer.AssertQ("GroupApprovalStatus"));
            membersWidget = new Sydenor.UI.UIToolkit.Social.GroupMembersWidget(root.AssertQ("CommunityMembers"), 
                () => Screens.Push(new GroupMembersScreenAddress(communityId, GroupType.Community)));

            tryAgainButton.Clicked(() =>
            {
                // A fresh token cancels any load still running, and reload: false brings back the
                // loading view while retrying.
                ResetCts();
                LoadContent(cts.Token, reload: false).AsyncCall();
            });

            // The screen starts in the loading state until SetAddress triggers the first load.
            ShowLoading();
        }

        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            // Analytics are assigned before the address is validated, so an invalid address still
            // gets analytics data.
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            // A null address also fails this pattern, so it is logged and the screen closes.
            if (address is not CommunityDetailScreenAddress communityDetailScreenAddress)
            {
                Log.Error($"Invalid address {address} for {nameof(CommunityDetailScreen)}");
                Close();
                return;
            }

            communityId = communityDetailScreenAddress.CommunityId;
            feedPostToScroll = communityDetailScreenAddress.FeedPostId;
            feedCommentToScroll = communityDetailScreenAddress.FeedCommentId;
            ResetCts();
            LoadContent(cts.Token, reload: false).AsyncCall();
        }

        private async Task LoadContent(CancellationToken ct, bool reload)
        {
            if (!reload)
            {
                ShowLoading();
            }

            try
            {
                // A minor gets the age restriction dialog and the load stops. No Show method is
                // called, so the loading view stays displayed.
                if ((await userProfileManager.GetUserAsync(false, ct)).IsMinor())
                {
                    ShowDialog(new AgeRestrictionDialog(), false);
                    return;
                }

                // The three requests below run one after another off the main thread. Each one
                // must finish before the next starts.
                await Awaitable.BackgroundThreadAsync();

                communityData = await socialManager.GetCommunityDetailAsync(communityId, ct);
                communityMembers = await socialManager.GetGroupMembersAsync(communityId, RequiredMembersForWidgets, 0, null, ct);
                communityPermissions = await socialManager.GetGroupPermissionsAsync(communityId, ct);

                // UI elements are only touched after returning to the main thread.
                await Awaitable.MainThreadAsync();

                // A newer ResetCts may have cancelled this load while the requests were running.
                // Only the latest load is allowed to update the UI.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                OnLoaded(communityData, reload);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load community detail data for community {CommunityId}", communityId);
                // On a silent reload, a failure is only logged and the existing content stays
                // visible. The error view appears only on a first load or a retry.
                if (!reload)
                {
                    // The exception may have been thrown on the background thread, so the code
                    // returns to the main thread before showing the error view.
                    await Awaitable.MainThreadAsync();
                    ShowError();
                }
            }
        }

        private void OnLoaded(CommunityDetailData data, bool reload)
        {
            // Null data counts as a failure. As in the catch block, the error view is shown only
            // when this is not a reload.
            if (data == null)
            {
                if (!reload)
                {
                    ShowError();
                }

                Log.Warn("Failed to load community detail data.");
                return;
            }
            
            SetTags(data);
            logo.Url = data.LogoUrl;
            headerBackground.Url = data.CoverImageUrl;
            communityName.text = data.Name.ToUpper();
            description.SetText(data.Description);
            members.text = I18n.Get("SocialMemberCount", data.MembersCount);
            // Membership is inferred only from CommunityUserData being present. Ownership
            // additionally requires the Admin role, so an owner is always a member.
            var isMember = data.CommunityUserData != null;
            isOwner = isMember && data.CommunityUserData.UserRole == GroupUserRole.Admin;
            // Only approved communities offer actions. Join and share are mutually exclusive (join
            // for non-members, share for members), while pending or rejected communities hide all
            // three buttons.
            if (data.ApprovalStatus == GroupApprovalStatus.Approved)
            {
                joinButton.SetDisplay(!isMember);
                shareButton.SetDisplay(isMember);
                multiActionButton.SetDisplay(true);
            }
            else
            {
                joinButton.SetDisplay(false);
                shareButton.SetDisplay(false);
                multiActionButton.SetDisplay(false);
            }

            // Missing permissions are treated as not allowed to post.
            var canPost = communityPermissions != null && communityPermissions.CanPost.Allowed;
            // SetData is not awaited, so the feed may still be initializing when OnLoaded
            // continues. This is why IsInitialized is checked below.
            feedWidget.SetData(isMember, communityId, isOwner, GroupType.Community, canPost, false).AsyncCall();
            feedWidget.SetDisplay(data.ApprovalStatus == GroupApprovalStatus.Approved);
            LoadMembers(data.ApprovalStatus == GroupApprovalStatus.Approved);
            groupApprovalStatus.Set(data.Id, data.ApprovalStatus, GroupType.Community);

            joinButton.AsyncClicked(OnJoinButtonClickedAsync, analyticsName:"join-button");

            shareButton.Clicked(ShowShareCommunityDialog, "share-button");
            CreateMultiActionMenu(isMember);

            // Scrolling to a post happens only for members on a first load. In that branch the
            // content view stays hidden until ScrollToFeedItem shows it, so the page appears
            // already at the target.
            if (feedPostToScroll != null && isMember && !reload)
            {
                if (feedWidget.IsInitialized)
                {
                    ScrollToFeedItem().AsyncCall();
                }
                else
                {
                    // If the feed is not ready yet, the scroll is deferred until the widget raises
                    // OnInitialized.
                    feedWidget.OnInitialized += () => ScrollToFeedItem().AsyncCall();
                }
            }
            else
            {
                ShowContent();
            }
        }

        /// <summary>
        /// Each Show method displays exactly one of the three views. SetUpNavigation picks its
        /// branch from that state.
        /// </summary>
        public void ShowError()
        {
            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            ReScan();
        }

        private void ShowLoading()
        {
            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            ReScan();
        }

        private void ShowContent()
        {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            ReScan();
        }

        /// <summary>
        /// Non-members get no tag. Members get one tag for Approved, Pending or Rejected status,
        /// and any other status leaves the container empty.
        /// </summary>
        private void SetTags(CommunityDetailData data)
        {
            tags.Clear();
            if (data.CommunityUserData == null)
            {
                return;
            }

            switch (data.ApprovalStatus)
            {
                case GroupApprovalStatus.Approved:
                    // Only the approved tag carries an icon. Its icon colour matches its text
                    // colour.
                    tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("JoinedTag"), Consts.Colors.Design3.NonContextual.Eucalyptus.Default,
                        Consts.Colors.Design3.Text.OnColor, "Images/Vector/icon-yes", Consts.Colors.Design3.Text.OnColor).Root);
                    break;
                case GroupApprovalStatus.Pending:
                    tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("PendingTag"), Consts.Colors.Design3.NonContextual.JeansBlue.Default,
                        Consts.Colors.Design3.NonContextual.DarkInkBlue.Default).Root);
                    break;
                case GroupApprovalStatus.Rejected:
                    tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("RejectedTag"), Consts.Colors.Design3.NonContextual.CrimsonRed.Default,
                        Consts.Colors.Design3.Text.Default).Root);
                    break;
            }
        }

        /// <summary>
        /// After joining, the screen switches to the loading view. Any exception is logged and
        /// shows the error view.
        /// </summary>
        private async Task OnJoinButtonClickedAsync()
        {
            try
            {
                await socialManager.JoinCommunityAsync(communityId, cts.Token);
                ShowLoading();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to join community {CommunityId}", communityId);
                ShowError();
            }
        }

        /// <summary>
        /// Only SocialException is caught here. Any other exception propagates to the caller of the
        /// returned task.
        /// </summary>
        private async Task OnLeaveButtonClicked()
        {
            try
            {
                await socialManager.LeaveGroupAsync(communityId, isClub: false, ct: cts.Token);
                ShowLoading();
            }
            catch (SocialException)
            {
                ShowError();
            }
        }

        private void ShowLeaveDialog()
        {
            // The first button ("stay") has no action. The danger button's label and behaviour
            // depend on isOwner: owners are sent to the web page instead of leaving.
            Screens.ShowUitkDialog(new SimpleUitkDialog("", I18n.Get("SocialLeaveCommunityDialogText"),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, I18n.Get("SocialStayButton"), default), new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Danger,
                    isOwner ? I18n.Get("SocialLeaveClubDialogGoToWebButton") : I18n.Get("SocialLeaveButton"), () => HandleLeaveDialogButtonAction().AsyncCall())), true);
        }

        /// <summary>
        /// Owners go to the web page, and everyone else leaves the community directly.
        /// </summary>
        private async Task HandleLeaveDialogButtonAction()
        {
            if (isOwner)
                await OpenWebForCommunityDetail();
            else
                await OnLeaveButtonClicked();
        }

        private void ShowShareCommunityDialog()
        {
            Screens.ShowUitkDialog(new InviteToGroupDialog(communityId, GroupType.Community, false), false);
        }
        
        /// <summary>
        /// When an external browser cannot be used, a QR dialog of the public URL is shown instead.
        /// Otherwise the authenticated URL is tried, and any exception falls back to opening the
        /// public URL.
        /// </summary>
        private async Task OpenWebForCommunityDetail()
        {
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.CommunityDetail.ToPublic(), communityId).ToString(), I18n.Get("RidersPortalQRDialogTitle")));
                ShowDialog(dialog, true);
                return;
            }

            try
            {
                UIUtils.OpenUrl(await urlProvider.GetAuthUrl(RidersPortalAuthUrl.CommunityDetail, communityId));
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.CommunityDetail.ToPublic(), communityId));
            }
        }

        /// <summary>
        /// The widget uses communityMembers fetched in LoadContent. Data is passed only when the
        /// widget is displayed, which happens only for approved communities.
        /// </summary>
        private void LoadMembers(bool display)
        {
            membersWidget.SetDisplay(display);
            if (display)
            {
                membersWidget.SetData(communityMembers, I18n.Get("SocialCommunityMembersTitle"), false, cts.Token);
            }
        }

        /// <summary>
        /// The four lists are kept index-aligned, because the OnSelect index below selects a
        /// handler by position. Examples: an owner gets only the leave entry, a non-owner member
        /// gets report then leave, and a non-member gets only report.
        /// </summary>
        private void CreateMultiActionMenu(bool isMember)
        {
            List<string> options = new();
            List<string> icons = new();
            List<Color?> textColors = new();
            List<System.Action> multiActionsHandlers = new();

            if (!isOwner)
            {
                options.Add(I18n.Get("SocialReportCommunityTitle"));
                icons.Add("Images/Design3/icon-feedback");
                textColors.Add(null);
                multiActionsHandlers.Add(() =>
                {
                    multiActionButton.FireAnalytics("community-action-button/report-community");
                    SocialReportingUtils.ShowReportDialog(I18n.Get("SocialReportCommunityTitle"), I18n.Get("SocialReportCommunityDescription"),
                        I18n.Get("SocialReportSendButton"), reportText => ReportCommunity(reportText).AsyncCall());
                });
            }

            if (isMember)
            {
                options.Add(I18n.Get("SocialLeaveCommunityButton"));
                icons.Add("Images/Design3/icon-logout-alt");
                textColors.Add(Consts.Colors.Design3.Text.Negative);
                multiActionsHandlers.Add(() =>
                {
                    multiActionButton.FireAnalytics("community-action-button/leave-community");
                    ShowLeaveDialog();
                });
            }

            var multiActionDropdown = new DropdownList(multiActionButton, DropdownWidth, "community-multi-action");
            multiActionDropdown.OptionHeight = DropdownHeight;
            multiActionDropdown.SetTextIconOptions(options, icons, -1, textColors);
            multiActionButton.Clicked(() =>
            {
                // The offset is computed at click time because resolvedStyle holds the button's
                // laid-out size. For a button of 80 by 60, x = 248.5 - 40 = 208.5 and y = 52 - 30
                // + 10 = 32.
                multiActionDropdown.PlacementOffset = new Vector2(DropdownHalfWidth - multiActionButton.resolvedStyle.width / 2, DropdownHalfHeight - multiActionButton.resolvedStyle.height / 2 + DropdownHeightOffset);
                ShowDropdown(multiActionDropdown, null);
            }, "community-action-button");

            // Index i from the dropdown maps straight to the handler at the same position in
            // multiActionsHandlers.
            multiActionDropdown.OnSelect = i => multiActionsHandlers[i].Invoke();
        }

        private async Task ReportCommunity(string reportText)
        {
            try
            {
                // A null result is treated as a failed report. Thrown exceptions are logged and
                // show the same error toast.
                if (await socialManager.CreateReportAsync(ReportSubjectType.Group, communityId, reportText) == null)
                {
                    SocialReportingUtils.ShowReportErrorToastMessage();
                    return;
                }

                SocialReportingUtils.ShowSuccessfulReportDialog();
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to report community {CommunityId}", communityId);
                SocialReportingUtils.ShowReportErrorToastMessage();
            }
        }

        /// <summary>
        /// The target is found first, then both ids are cleared so later loads do not scroll again.
        /// The content view is shown only after that, and the scroll is cancelled along with cts.
        /// </summary>
        private async Task ScrollToFeedItem()
        {
            var scrollTarget = await feedWidget.FindItem(feedPostToScroll, feedCommentToScroll);
            feedPostToScroll = null;
            feedCommentToScroll = null;
            ShowContent();
            await scrollView.ScrollToItemAndHighlight(scrollTarget, 30f, 2f, cts: cts.Token);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // While loading, only the status bar and content menu are linked, and focus defaults
            // to the menu.
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(
                    navigation,
                    default,
                    default,
                    contentMenu.Root);

                contentMenu.NestedNavigation(
                    navigation,
                    default,
                    default,
                    default,
                    statusBar);

                navigation.Default = contentMenu;
                return;
            }

            // In the error state, the try-again button becomes the default focus and is linked up
            // to the status bar and left to the menu.
            if (error.GetDisplay())
            {
                statusBar.NestedNavigation(
                    navigation,
                    default,
                    tryAgainButton,
                    contentMenu.Root);

                contentMenu.NestedNavigation(
                    navigation,
                    default,
                    default,
                    default,
                    statusBar.Or(tryAgainButton));

                tryAgainButton.Navigation(navigation)
                    .Up(statusBar.Root)
                    .Left(contentMenu.Root);

                navigation.Default = tryAgainButton;
                return;
            }

            // In the content state, the full graph is built across the header buttons,
            // description, approval status, feed and members widget.
            statusBar.NestedNavigation(
                navigation,
                default,
                content,
                contentMenu.Root);

            contentMenu.NestedNavigation(
                navigation,
                default,
                default,
                default,
                statusBar.Or(content));
                
            navigation.Default = contentMenu.Root;

            joinButton.Navigation(navigation)
                .Up(statusBar.Root)
                .Left(contentMenu.Root)
                .Right(multiActionButton)
                .Down(membersWidget);

            shareButton.Navigation(navigation)
                .Up(statusBar.Root)
                .Left(content)
                .Right(multiActionButton)
                .Down(feedWidget.Root);

            // OnLoaded displays at most one of join and share. These Or chains give a single
            // target that covers either layout, with the content menu after them.
            var left = joinButton.Or(shareButton).Or(contentMenu);
            multiActionButton.Navigation(navigation)
                .Up(statusBar.Root)
                .Left(left)
                .Down(feedWidget.Root);

            var up = joinButton.Or(shareButton).Or(multiActionButton);
            description.AutoNestedNavigation(navigation, statusBar.Root, up, contentMenu.Root);
            groupApprovalStatus.AutoNestedNavigation(navigation, statusBar.Root);

            feedWidget.SetUpNavigation(navigation, up, membersWidget);
            membersWidget.AutoNestedNavigation(navigation, up, default, feedWidget);
        }

        /// <summary>
        /// Cancelling before disposing lets any in-flight work see cancellation. The new source
        /// then serves all later calls.
        /// </summary>
        private void ResetCts()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            // The address is marked to skip the cache before reloading. reload: true keeps the
            // current view visible and skips the loading and error views.
            Address.WithCacheOmit(true);
            ResetCts();
            LoadContent(cts.Token, reload: true).AsyncCall();
        }
    }
}
