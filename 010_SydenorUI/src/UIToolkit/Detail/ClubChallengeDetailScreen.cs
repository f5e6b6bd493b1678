/*
 * Shows one club challenge. It loads the challenge detail, the user's club with its members and,
 * in the later phases, a short club leaderboard, then fills a header, phase widgets and a
 * sortable, filterable grid of route tiles. SetAddress takes the challenge id and starts
 * LoadContent with a fresh cancellation source. LoadContent fetches on a background thread and
 * hands over to OnLoaded on the main thread, which then calls SetPhase and DisplayRoutes. The
 * loaded data stays in fields, where the sort and filter callbacks, the dialogs and the route
 * tiles read it again. Exactly one of the loading, error and content views is shown at a time, and
 * SetUpNavigation picks its focus layout from whichever one is displayed.
 */
namespace Sydenor.UI.UIToolkit.Detail
{
    using Button = UnityEngine.UIElements.Button;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using SoldeTia.Bff.Model.Response;
    using Caliburn.Micro;
    using Common.Dialogs;
    using Common.Elements;
    using Common.Elements.Dashboard;
    using Common.Elements.Dashboard.Status;
    using Common.Elements.DateCountdown;
    using Common.Elements.Image;
    using Common.Elements.Scrollers;
    using Common.Elements.Tiles;
    using Common.Elements.Utils;
    using Common.Navigation;
    using Detail.Components;
    using global::PeldaRia.Utils.Threading;
    using Sydenor.Backend.AnalyticsNew.Common;
    using Sydenor.Backend.ClubChallenge;
    using Sydenor.Backend.ClubChallenge.Content;
    using Sydenor.Backend.ClubChallenge.Models;
    using Sydenor.Backend.ContentProvider;
    using Sydenor.Backend.Social;
    using Sydenor.Backend.Social.Club.Model;
    using Sydenor.Backend.Social.Model;
    using Sydenor.Backend.Sort;
    using Sydenor.Backend.Translation;
    using Sydenor.Backend.User;
    using Sydenor.Backend.Utils;
    using Sydenor.UI.Common.Content.Screens;
    using static Sydenor.UI.Common.Consts.Colors.Design3;
    using static Sydenor.UI.Common.Consts.Colors.Design3.NonContextual;
    using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
    using Sydenor.UI.Common.ScreenSystem;
    using Sydenor.UI.UIToolkit.Clubs;
    using Sydenor.UI.UIToolkit.Common.Dialogs;
    using Sydenor.UI.UIToolkit.Common.Elements;
    using Sydenor.UI.UIToolkit.Common.Elements.Image;
    using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
    using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
    using Sydenor.UI.UIToolkit.Common.Navigation;
    using Sydenor.UI.UIToolkit.Search.Sort;
    using UnityEngine;
    using UnityEngine.UIElements;

    public class ClubChallengeDetailScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
    {
        /// <summary>
        /// A fixed vertical scroll position used by GoToRoutesSection. It is not measured from the
        /// layout, so the jump lands wherever this value points even if the sections above the
        /// routes change height.
        /// </summary>
        private const float RoutesSectionScrollViewOffset = 1470f;
        /// <summary>
        /// Passed to the leaderboard request as its club count. It is only used in the Riding,
        /// Finished and Results phases.
        /// </summary>
        private const int NumberOfClubsToLoadForLeaderboard = 5;
        /// <summary>
        /// Set by SetAddress before any load starts. LoadContent and its error log both read it.
        /// </summary>
        private string challengeId;

        private ContentMenu contentMenu;
        private StatusBar statusBar;

        private VisualElement error;
        private Button tryAgainButton;

        private VisualElement loading;

        private VisualElement content;
        private ScrollView scrollView;
        private RemoteImage challengeBackground;

        private VisualElement phaseTagRoot;
        private Label timeDescription;
        private DateCountdown timeCountdown;
        private RemoteImage logoImage;
        private DescriptionElement description;
        private Label joinedLabel;
        private Image finishedRoutesIcon;
        private Label finishedRoutesLabel;
        private Label clubPointsLabel;
        private VisualElement clubPointsContainer;
        private Label challengeRoutesDescription;

        private VisualElement widgetsContainer;
        private ClubChallengePhaseCountdownWidget phaseCountdownWidget;
        private ClubChatWidget clubChatWidget;
        private ClubChallengeMembersWidget membersWidget;
        private ClubChallengeRewardWidget rewardWidget;

        private VisualElement resultLeaderboardContainer;
        private ClubChallengeLeaderboardTableWidget resultLeaderboardWidget;

        private VisualElement resultWidgetContainer;
        private ClubChallengeResultWidget resultWidget;

        private VisualElement messageAlertContainer;
        private Label messageAlertDescription;

        private SocialManager socialManager;
        private ClubChallengeProgressBar progressBar;
        private Button filtersButton;
        private Button sortButton;
        private Label sortButtonValueLabel;
        private ClubChallengeRouteSortingController routeSortingController;
        private Label noRoutesText;
        private VisualElement routesList;
        private VisualTreeAsset routeItemAsset;

        private ClubChallengeManager clubChallengeManager;
        /// <summary>
        /// Replaced on every load, and it stays null if the manager returns null. The dialogs,
        /// ShowRulesScreen and RequiresUnlockConfirmation read it without a null check. They are
        /// only reachable from content that OnLoaded built after a successful load.
        /// </summary>
        private ClubChallengeDetailData challengeDetailData;
        private ClubChallengeLeaderboardWidget leaderboardWidget;
        private ClubChallengeLeaderboardData leaderboardData;
        private IUserProfileManager userProfileManager;
        /// <summary>
        /// There is one source per load. ResetCts cancels the previous source, so a superseded load
        /// stops before it reaches OnLoaded. CloseScreen sets it to null, and SortSet and the
        /// filter handlers read its Token directly.
        /// </summary>
        private CancellationTokenSource cts;

        private ClubDetailData clubDetailData;
        private List<GroupUserData> clubMembers;
        private List<ClubChallengeRouteViewModel> routesData;
        /// <summary>
        /// Holds the route ids in the order last shown. When DisplayRoutes is asked to keep the
        /// order, tiles that survive a reload stay in their places instead of jumping to their
        /// newly sorted positions.
        /// </summary>
        private List<int> routeOrder;

        public IScreenAddress Address { get; private set; }

        public override void OnEscape()
        {
            // Goes through Close rather than CloseScreen, so the unfinished-preparation prompt
            // also applies to the escape key.
            Close();
        }

        protected override void Awake()
        {
            base.Awake();
            // These two services are resolved here; socialManager is resolved in LoadViews.
            userProfileManager = IoC.Get<IUserProfileManager>();
            clubChallengeManager = IoC.Get<ClubChallengeManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            socialManager = IoC.Get<SocialManager>();
            routeSortingController = new ClubChallengeRouteSortingController();

            // The views are looked up with AssertQ, by element name or, when the name is null, by
            // class.
            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            error = root.AssertQ(null, "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(null, "dynamic-loading");
            content = root.AssertQ(null, "dynamic-content");
            challengeBackground = root.AssertQ<RemoteImage>("ChallengeImageBackground");
            scrollView = root.AssertQ<ScrollView>("ContentScrollView");

            var header = root.AssertQ("Header");
            phaseTagRoot = header.AssertQ("PhaseTag");
            var phaseTime = header.AssertQ("PhaseTime");
            timeDescription = phaseTime.AssertQ<Label>("TimeDescription");
            timeCountdown = new DateCountdown(phaseTime.AssertQ("TimeCountdown"));
            logoImage = header.AssertQ<RemoteImage>("LogoImage");
            description = new DescriptionElement(header.AssertQ("Description"), ShowRulesScreen);
            joinedLabel = header.AssertQ<Label>("JoinedLabel");
            finishedRoutesIcon = header.AssertQ<Image>("FinishedRoutesIcon");
            finishedRoutesLabel = header.AssertQ<Label>("FinishedRoutesLabel");
            clubPointsContainer = header.AssertQ("ClubPoints");
            clubPointsLabel = header.AssertQ<Label>("ClubPointsLabel");

            widgetsContainer = root.AssertQ("WidgetsContainer");
            clubChatWidget = new ClubChatWidget(root.AssertQ("ClubChat"));
            phaseCountdownWidget = new ClubChallengePhaseCountdownWidget(root.AssertQ("PhaseCountdownWidget"));
            leaderboardWidget = new ClubChallengeLeaderboardWidget(root.AssertQ("LeaderboardWidget"));
            membersWidget = new ClubChallengeMembersWidget(root.AssertQ("ClubMembers"));
            rewardWidget = new ClubChallengeRewardWidget(root.AssertQ("RewardWidget"));
            challengeRoutesDescription = root.AssertQ<Label>("ChallengeRoutesDescription");

            resultLeaderboardContainer = root.AssertQ("ResultLeaderboardContainer");
            resultLeaderboardWidget = new ClubChallengeLeaderboardTableWidget(root.AssertQ("ResultLeaderboardWidget"));

            resultWidgetContainer = root.AssertQ("ChallengeResultsContainer");
            resultWidget = new ClubChallengeResultWidget(root.AssertQ("ClubChallengeResultWidget"));

            messageAlertContainer = root.AssertQ("MessageAlertContainer");
            messageAlertDescription = messageAlertContainer.AssertQ<Label>("MessageAlertDescription");
            messageAlertContainer.SetDisplay(false);

            progressBar = new ClubChallengeProgressBar(root.AssertQ("ChallengeProgressBar"));

            filtersButton = root.AssertQ<Button>("FilterButton");
            filtersButton.Clicked(OpenFiltersScreen);

            sortButton = root.AssertQ<Button>("SortButton");
            sortButton.Clicked(OpenSortingScreen);

            sortButtonValueLabel = sortButton.AssertQ<Label>("SortValueLabel");

            noRoutesText = root.AssertQ<Label>("NoRoutesText");
            routesList = root.AssertQ("RoutesList");
            // The first child of RoutesList in the layout serves only as a template. Its tree
            // asset is kept for cloning tiles, and the list is then emptied so that no placeholder
            // tile stays visible.
            routeItemAsset = routesList[0].GetTemplate();
            routesList.Clear();

            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);

            // Retry starts a fresh source, which cancels any load still running. It reloads with
            // reload false, so the loading view shows again and a new failure can bring the error
            // view back.
            tryAgainButton.Clicked(() =>
            {
                ResetCts();
                LoadContent(cts.Token, false).AsyncCall();
            });

            // The screen starts in the loading state until SetAddress starts the first load.
            ShowLoading();
        }

        /// <summary>
        /// Two address forms are accepted: a ClubChallengeScreenAddress, or a MakeMeFit address
        /// that carries a "club-challenge-id" parameter. Any other address logs an error and closes
        /// the screen. The analytics data is set from the address before any of the branches run.
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);

            if (address is ClubChallengeScreenAddress challengeScreenAddress)
            {
                challengeId = challengeScreenAddress.ChallengeId;
                ResetCts();
                LoadContent(cts.Token, false).AsyncCall();
            }
            else if (address.ScreenType == ScreenType.MakeMeFit
                     && address.Parameters.TryGetValue("club-challenge-id", out var makeMeFitChallengeId))
            {
                challengeId = makeMeFitChallengeId;
                ResetCts();
                LoadContent(cts.Token, false).AsyncCall();
            }
            else
            {
                Log.Error($"Invalid address {address} for {nameof(ClubChallengeDetailScreen)}");
                Close();
            }
        }

        public override void Close()
        {
            // When the user is still in preparation with unconfirmed locks, closing is replaced by
            // the finish-preparation dialog. Its cancel button then closes the screen. Its confirm
            // button only sends the locking-complete request, and the screen stays open.
            if (ShowPreparationFinishDialogOnClose())
            {
                OpenFinishPreparationDialog(true);
                return;
            }

            CloseScreen();
        }

        private void CloseScreen()
        {
            // Cancelling before disposing makes pending loads, and route tiles that hold this
            // token, see the cancellation. Setting the field to null stops the Cancel and Dispose
            // calls in ResetCts from reaching the disposed source.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            clubChatWidget.OnClose();

            base.Close();
        }

        /// <summary>
        /// The result is true only in the Preparation phase, when the user has at least one goal
        /// locked and their own progress entry exists with LockingCompleted false. For example,
        /// with 2 goals locked and LockingCompleted false the result is true. If the user is
        /// missing from MembersProgressDictionary, it is false.
        /// </summary>
        private bool ShowPreparationFinishDialogOnClose()
        {
            if (challengeDetailData is null)
            {
                return false;
            }

            if (challengeDetailData.Phase != ClubChallengePhase.Preparation)
            {
                return false;
            }

            return challengeDetailData.UserGoalsLockedCount > 0
                   && challengeDetailData.MembersProgressDictionary.TryGetValue(userProfileManager.GetUser().FirebaseUid, out var data)
                   && !data.LockingCompleted;
        }

        /// <summary>
        /// A reload of true refreshes in place. The loading view is not shown, and a failure only
        /// logs, leaving the current content as it is. A reload of false goes through the loading
        /// view and shows the error view when it fails.
        /// </summary>
        private async Task LoadContent(CancellationToken ct, bool reload)
        {
            if (!reload)
            {
                ShowLoading();
            }

            try
            {
                // All fetching below runs off the main thread. No view is touched until
                // MainThreadAsync returns control to the main thread.
                await Awaitable.BackgroundThreadAsync();

                challengeDetailData = await clubChallengeManager.GetClubChallengeDetailAsync(challengeId, ct);
                if (challengeDetailData != null)
                {
                    // Member profiles are fetched only when detail data came back. A null detail
                    // still runs through the club fetch and ends in the error view in OnLoaded.
                    challengeDetailData.MembersProfilesDictionary = await clubChallengeManager.GetMembersProfileAsync(challengeDetailData, ct);
                }

                // Cleared first, so that a phase with no leaderboard does not keep a leaderboard
                // from an earlier load.
                leaderboardData = null;
                // A null detail gives a null phase, and the pattern below is then false, so no
                // leaderboard is requested.
                var challengePhase = challengeDetailData?.Phase;
                var needsLeaderboard = challengePhase is ClubChallengePhase.Riding
                    or ClubChallengePhase.Finished
                    or ClubChallengePhase.Results;
                if (needsLeaderboard)
                {
                    leaderboardData = await clubChallengeManager.GetClubChallengeLeaderboardAsync(challengeId, null, NumberOfClubsToLoadForLeaderboard, ct);
                }

                clubDetailData = await socialManager.GetUserClubAsync(ct);

                // The club's MembersCount and 0 are passed with the club id. Without a club, the
                // member list stays null.
                clubMembers = clubDetailData == null
                    ? null
                    : await socialManager.GetGroupMembersAsync(clubDetailData.Id, clubDetailData.MembersCount, 0, ct: ct);

                // Rebuilt on each load with one view model per goal. It is empty, not null, when
                // the detail or its Goals is null.
                routesData = new List<ClubChallengeRouteViewModel>();
                if (challengeDetailData?.Goals != null)
                {
                    foreach (var goalData in challengeDetailData.Goals)
                    {
                        routesData.Add(new ClubChallengeRouteViewModel(challengeDetailData, goalData));
                    }
                }

                await Awaitable.MainThreadAsync();
                // Checked after returning to the main thread, so a load that was cancelled while
                // it fetched does not fill the views of a screen that has been reset or closed.
                if (ct.IsCancellationRequested) return;

                OnLoaded(ct, reload);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Cancellation is caught separately above and ignored. Every other failure,
                // including one thrown inside OnLoaded, is logged here.
                Log.Error(e, "Failed to load club challenge detail data or club data [ChallengeId: {ChallengeId}]", challengeId);
                await Awaitable.MainThreadAsync();
                // Only a first load, or a retry, shows the error view. A failed reload keeps what
                // is on screen, and a cancelled load changes nothing.
                if (!reload && !ct.IsCancellationRequested)
                {
                    ShowError();
                }
            }
        }

        private void OnLoaded(CancellationToken ct, bool reload)
        {
            // This runs for reloads too, so a reload that returns a null detail or a null club
            // still switches to the error view.
            if (challengeDetailData is null || clubDetailData is null)
            {
                ShowError();
                Log.Warn("Failed to load club challenge detail data or club data.");
                return;
            }

            SetPhase(challengeDetailData);

            logoImage.Url = challengeDetailData.LogoImageUrl;
            description.SetText(challengeDetailData.Description);

            // Preparation counts members with locked items. Results and Finished count the entries
            // in MembersProgress. Any other phase uses MembersCompletedItemsCount().
            joinedLabel.text = challengeDetailData.Phase switch
            {
                ClubChallengePhase.Preparation => I18n.Get(
                    "ClubChallengeJoinedMembers", challengeDetailData.MembersWithLockedItemsCount),
                ClubChallengePhase.Results or
                    ClubChallengePhase.Finished => I18n.Get(
                    "ClubChallengeParticipantsMembers", challengeDetailData.MembersProgress.Count),
                _ => I18n.Get("ClubChallengeJoinedMembers", challengeDetailData.MembersCompletedItemsCount())
            };
            if (challengeDetailData.Phase == ClubChallengePhase.Finished ||
                challengeDetailData.Phase == ClubChallengePhase.Results)
            {
                finishedRoutesIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-route-check");
                // When every goal is done, the label shows the count alone. Otherwise it shows
                // "completed/total"; for example, 3 of 5 goals gives "3/5".
                if (challengeDetailData.GoalsCompletedCount == challengeDetailData.GoalsCount)
                {
                    finishedRoutesLabel.text =
                        I18n.Get("ClubChallengeFinishedRoutes", challengeDetailData.GoalsCompletedCount);
                }
                else
                {
                    var goalsCompletedCount = challengeDetailData.GoalsCompletedCount + "/" +
                                              challengeDetailData.GoalsCount;
                    finishedRoutesLabel.text = I18n.Get("ClubChallengeFinishedRoutesLabel", goalsCompletedCount);
                }
            }
            else
            {
                // The && binds tighter than ||. The locked count is shown in Preparation, or in
                // Riding when the club did not qualify. Every other case shows the completed
                // count.
                finishedRoutesLabel.text = challengeDetailData.Phase == ClubChallengePhase.Preparation ||
                                           challengeDetailData.Phase == ClubChallengePhase.Riding &&
                                           !challengeDetailData.HasQualifiedForRidingPhase
                    ? I18n.Get("ClubChallengeLockedRoutes", challengeDetailData.GoalsLockedCount)
                    : I18n.Get("ClubChallengeFinishedRoutes", challengeDetailData.GoalsCompletedCount);
            }

            challengeBackground.Url = challengeDetailData.BackgroundImageUrl;

            // The riding and ended phases measure progress by completed goals, and the other
            // phases by locked goals. The minimum number of locked items goes along with these
            // values to the bar.
            var numberOfCompleted = challengeDetailData.Phase is ClubChallengePhase.Riding
                or ClubChallengePhase.Results
                or ClubChallengePhase.Finished
                    ? challengeDetailData.GoalsCompletedCount
                    : challengeDetailData.GoalsLockedCount;
            progressBar.UpdateProgress(
                numberOfCompleted,
                challengeDetailData.GoalsCount,
                challengeDetailData.Phase,
                challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge);
            // The sort and filter labels are read back from the controller, whose settings outlast
            // reloads. The reload flag is passed on as keepOrder, so a reload keeps the current
            // tile order.
            UpdateSortButton(routeSortingController.CurrentSortSettings());
            UpdateFiltersButton();
            DisplayRoutes(ct, reload);

            // The ended phases, Finished and Results, swap the widgets area for the result
            // leaderboard and result widget. Branches below may still hide some of these again.
            widgetsContainer.SetDisplay(challengeDetailData.Phase is not (ClubChallengePhase.Finished
                or ClubChallengePhase.Results));
            resultLeaderboardContainer.SetDisplay(challengeDetailData.Phase is ClubChallengePhase.Finished
                or ClubChallengePhase.Results);
            resultWidgetContainer.SetDisplay(challengeDetailData.Phase is ClubChallengePhase.Finished
                or ClubChallengePhase.Results);
            if (challengeDetailData.Phase is ClubChallengePhase.Finished
                or ClubChallengePhase.Results)
            {
                // The club result comes from the leaderboard and is null when no leaderboard was
                // loaded.
                resultWidget.SetData(challengeDetailData, leaderboardData?.ClubResult, userProfileManager.GetUser().FirebaseUid);
                // The user's club is passed only when it qualified for the riding phase; otherwise
                // the argument is null.
                resultLeaderboardWidget.SetData(challengeDetailData.Id, leaderboardData, challengeDetailData.GoalsCount, showAllColumns: true,
                    userClub: challengeDetailData.HasQualifiedForRidingPhase ? clubDetailData : null);
                messageAlertContainer.SetDisplay(!challengeDetailData.HasQualifiedForRidingPhase);

                var points = challengeDetailData.EarnedClubPoints;
                clubPointsLabel.SetTextOrHide(new Points(points).GetFormattedValue());
                // Points show only for a qualified club that earned more than 0. The label text is
                // set even when the container is hidden.
                clubPointsContainer.SetDisplay(challengeDetailData.HasQualifiedForRidingPhase && points > 0);

                if (!challengeDetailData.HasQualifiedForRidingPhase)
                {
                    // A club that did not qualify gets the alert, which states the minimum number
                    // of locked routes, in place of the result widget.
                    resultWidgetContainer.SetDisplay(false);
                    messageAlertDescription.text = I18n.Get(
                        "ClubChallengeNotEnoughLockedRoutesLeaderboardDescription",
                        challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge);
                }

                challengeRoutesDescription.SetDisplay(false);
            }
            else
            {
                // In the active phases the points label shows TotalClubPoints through the "up to"
                // text, and it is always visible.
                clubPointsContainer.SetDisplay(true);
                clubPointsLabel.text =
                    I18n.Get("ClubChallengePointsUpTo", challengeDetailData.TotalClubPoints);

                // A club in Riding that did not qualify sees only the alert. The widgets and the
                // routes description are hidden, and the icon goes back to the plain route icon.
                if (challengeDetailData.Phase == ClubChallengePhase.Riding &&
                    !challengeDetailData.HasQualifiedForRidingPhase)
                {
                    messageAlertContainer.SetDisplay(true);
                    messageAlertDescription.text = I18n.Get(
                        "ClubChallengeNotEnoughLockedRoutesDescription",
                        challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge);
                    widgetsContainer.SetDisplay(false);
                    challengeRoutesDescription.SetDisplay(false);
                    finishedRoutesIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-route");
                }
                else
                {
                    messageAlertContainer.SetDisplay(false);
                    widgetsContainer.SetDisplay(true);
                    challengeRoutesDescription.text = challengeDetailData.Phase == ClubChallengePhase.Riding
                        ? I18n.Get("ClubChallengeRoutesRidingDescription", challengeDetailData.GoalsCount)
                        : I18n.Get("ClubChallengeRoutesPreparationDescription", challengeDetailData.GoalsCount,
                            challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge);
                    challengeRoutesDescription.SetDisplay(true);
                    finishedRoutesIcon.vectorImage = challengeDetailData.Phase == ClubChallengePhase.Preparation
                        ? Resources.Load<VectorImage>("Images/Vector/icon-route")
                        : Resources.Load<VectorImage>("Images/Vector/icon-route-check");

                    // Each load assigns these actions again, so the ride-now lambda always
                    // captures the token of the latest load. The confirm action opens the dialog
                    // without fromClose, so its cancel button does nothing.
                    phaseCountdownWidget.SetData(clubDetailData, challengeDetailData,
                        userProfileManager.GetUser().FirebaseUid);
                    phaseCountdownWidget.SelectRoutesButtonAction = GoToRoutesSection;
                    phaseCountdownWidget.RideNowButtonAction = () => OpenStartedScreenAsync(ct);
                    phaseCountdownWidget.ConfirmLockedRoutesButtonAction =
                        () => OpenFinishPreparationDialog();

                    if (challengeDetailData.Phase == ClubChallengePhase.Preparation)
                    {
                        // The chat gets its club only in Preparation, and it is displayed only in
                        // that phase.
                        clubChatWidget.SetClub(clubDetailData);
                    }

                    membersWidget.SetData(challengeDetailData, clubDetailData.MembersCount, clubMembers);
                    rewardWidget.SetData(challengeDetailData);
                    leaderboardWidget.SetDisplay(challengeDetailData.Phase == ClubChallengePhase.Riding);
                    clubChatWidget.SetDisplay(challengeDetailData.Phase == ClubChallengePhase.Preparation);

                    // Within this branch, that means Riding, where the leaderboard widget is the
                    // one displayed.
                    if (challengeDetailData.Phase != ClubChallengePhase.Preparation)
                    {
                        leaderboardWidget.SetData(challengeDetailData, leaderboardData, clubDetailData);
                    }
                }
            }

            ShowContent();
        }

        /// <summary>
        /// The description states MaxCountOfItemsLockedByUser. Confirm sends locking-complete for
        /// this challenge and does not wait for it. Cancel closes the screen only when the dialog
        /// came from Close.
        /// </summary>
        private void OpenFinishPreparationDialog(bool fromClose = false)
        {
            var dialog = new SimpleUitkDialog(
                I18n.Get("ClubChallengeFinishPreparationDialogTitle"),
                I18n.Get("ClubChallengeFinishPreparationDialogDescription",
                    challengeDetailData.Rules.MaxCountOfItemsLockedByUser),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.Get("ClubChallengeFinishPreparationDialogButton"),
                    () => { ConfirmLockedRoutesAsync(challengeDetailData.Id).AsyncCall(); }),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("CancelButton"),
                    fromClose ? CloseScreen : null)
            );

            Screens.ShowUitkDialog(dialog);
        }

        private async Task OpenStartedScreenAsync(CancellationToken ct)
        {
            // The user's locked goals are fetched, and the code returns to the main thread before
            // creating a screen.
            var lockedRoutes =
                await clubChallengeManager.GetUserLockedGoalsAsync(challengeDetailData, ct: ct);
            await Awaitable.MainThreadAsync();
            // Nothing opens when the screen was reset or closed meanwhile, or when the user has no
            // locked routes.
            if (ct.IsCancellationRequested || lockedRoutes.Count == 0) return;

            var screen = Screens.Create<ClubChallengeStartedScreen>();
            screen.Init(challengeDetailData.Id, clubChallengeManager, lockedRoutes, showContinueButton: false);
            Screens.Push(screen);
        }

        private async Task ConfirmLockedRoutesAsync(string id)
        {
            // No cancellation token is passed, and the screen is not reloaded here after the
            // request.
            await clubChallengeManager.SendClubChallengeItemsLockingCompleteAsync(id);
        }

        /// <summary>
        /// Tiles call this with their own unlock action. Confirm runs that action, and cancel
        /// leaves the route locked.
        /// </summary>
        private void OpenUnlockRouteWarningDialog(ClubChallengeRouteViewModel routeData, Action confirmUnlockAction)
        {
            var dialog = new SimpleUitkDialog(
                I18n.Get("ClubChallengeUnlockRouteWarningDialogTitle"),
                I18n.Get("ClubChallengeUnlockRouteWarningDialogDescription",
                    challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.Get("ClubChallengeUnlockRouteWarningDialogButton"),
                    () => { confirmUnlockAction.Invoke(); }),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("CancelButton"),
                    null)
            );

            Screens.ShowUitkDialog(dialog);
        }

        private void SetPhase(ClubChallengeDetailData data)
        {
            // Riding gets the indigo tag with default text. The ended phases get yellow with a
            // trophy. Everything else, Preparation included, gets blue with a clock.
            var tagColor = data.Phase switch
            {
                ClubChallengePhase.Riding => ElectricIndigo.Default,
                ClubChallengePhase.Results or ClubChallengePhase.Finished => JonquilYellow.Default,
                _ => JeansBlue.Default
            };
            var tagTextColor = data.Phase switch
            {
                ClubChallengePhase.Riding => Text.Default,
                ClubChallengePhase.Results or ClubChallengePhase.Finished => Text.OnColor,
                _ => Text.OnColor
            };
            const string defaultIcon = "Images/Vector/icon-clock-outline";
            var iconFileName = data.Phase switch
            {
                ClubChallengePhase.Riding => "Images/Vector/icon-ride-default",
                ClubChallengePhase.Results or ClubChallengePhase.Finished => "Images/Vector/icon-trophy",
                _ => defaultIcon
            };
            // A new Tag is built on phaseTagRoot on every load, and the instance is not kept.
            _ = new Tag(
                phaseTagRoot,
                GetPhaseTagText(data.Phase),
                tagColor,
                tagTextColor,
                iconFileName,
                tagTextColor
            );
            timeDescription.text = GetPhaseDescriptionText(data.Phase, data);

            // The ended phases have no deadline left, so the countdown is hidden and no date is
            // set.
            if (data.Phase is ClubChallengePhase.Finished or ClubChallengePhase.Results)
            {
                timeCountdown.Root.SetVisible(false);
                return;
            }

            // Each active phase counts down to the end of its own window, and any other phase
            // falls back to AvailableTo.
            var date = data.Phase switch
            {
                ClubChallengePhase.Preparation => data.PreparationPhaseAvailableTo,
                ClubChallengePhase.Riding => data.RidingPhaseAvailableTo,
                _ => data.AvailableTo
            };
            timeCountdown.SetCountdown(date);
        }

        /// <summary>
        /// Any phase outside the four listed throws. Since SetPhase calls this from OnLoaded inside
        /// LoadContent's try, such a phase is logged there, and a first load then shows the error
        /// view.
        /// </summary>
        private static string GetPhaseTagText(ClubChallengePhase phase)
        {
            return phase switch
            {
                ClubChallengePhase.Preparation => I18n.Get("ClubChallengePreparationPhaseName"),
                ClubChallengePhase.Riding => I18n.Get("ClubChallengeRidingPhaseName"),
                ClubChallengePhase.Finished or ClubChallengePhase.Results =>
                    I18n.Get("ClubChallengeEndedPhaseName"),
                _ => throw new ArgumentOutOfRangeException(nameof(phase), phase, null)
            };
        }

        /// <summary>
        /// The ended phases show the challenge's AvailableTo as an ordinal date. The active phases
        /// show fixed text next to the countdown.
        /// </summary>
        private static string GetPhaseDescriptionText(ClubChallengePhase phase, ClubChallengeDetailData data)
        {
            return phase switch
            {
                ClubChallengePhase.Preparation => I18n.Get("ClubChallengePreparationPhaseTime"),
                ClubChallengePhase.Riding => I18n.Get("ClubChallengeRidingPhaseTime"),
                ClubChallengePhase.Finished or ClubChallengePhase.Results =>
                    I18n.Get("ClubChallengeEndedPhaseTime", data.AvailableTo.ToOrdinalDateString()),
                _ => throw new ArgumentOutOfRangeException(nameof(phase), phase, null)
            };
        }

        public void ShowError()
        {
            // The three Show methods each display exactly one of content, error and loading.
            // SetUpNavigation branches on which of these is displayed.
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

        void IAddressableScreen.RequestContainerUpdate()
        {
            // Calls WithCacheOmit on the address before reloading. The reload keeps the current
            // view and tile order, and cancels any load still in flight through a fresh source.
            Address.WithCacheOmit();
            ResetCts();
            LoadContent(cts.Token, true).AsyncCall();
        }

        private void DisplayRoutes(CancellationToken ct, bool keepOrder = false)
        {
            routesList.Clear();

            if (routesData == null)
            {
                return;
            }

            // The && binds tighter than ||. Tiles are read-only when the user has finished, when a
            // club in Riding did not qualify, or in Results. Otherwise they are interactive.
            var listItemMode = challengeDetailData.HasUserFinished()
                               || challengeDetailData.Phase == ClubChallengePhase.Riding
                               && !challengeDetailData.HasQualifiedForRidingPhase
                               || challengeDetailData.Phase == ClubChallengePhase.Results
                ? ClubChallengeRouteTile.Mode.ReadOnlyOwn
                : ClubChallengeRouteTile.Mode.Interactive;

            var userFirebaseUid = userProfileManager.GetUser().FirebaseUid;

            var sortedRoutes =
                routeSortingController.SortRoutes(routesData, userFirebaseUid, challengeDetailData.Phase);

            var currentOrderIds = sortedRoutes.Select(route => route.RouteId).ToList();

            // When the order is kept, the cached ids still present come first in their old order,
            // then new ids in their sorted order. For example, a cache of [3,1,2] with a sorted
            // result of [1,2,3,4] gives [3,1,2,4]. A cache of [3,1,2] with [2,4,1] gives [1,2,4].
            if (keepOrder && routeOrder != null)
            {
                var cachedSet = new HashSet<int>(routeOrder);
                var newIds = currentOrderIds.Where(id => !cachedSet.Contains(id));
                var routeCountsSet = new HashSet<int>(currentOrderIds);

                routeOrder = routeOrder
                    .Where(routeCountsSet.Contains)
                    .Concat(newIds)
                    .ToList();
            }
            else
            {
                routeOrder = currentOrderIds;
            }

            var routeOrderSet = new HashSet<int>(routeOrder);
            // Only routes whose ids are in routeOrder are shown, ordered by their index in that
            // list. This query is lazy, so Any and the foreach each run it.
            var unlockedSortedRoutes = routesData
                .Where(route => routeOrderSet.Contains(route.RouteId))
                .OrderBy(route => routeOrder.IndexOf(route.RouteId));

            // Selecting is allowed while the club has locked fewer goals than exist and the user
            // is below their personal maximum. For example, with 5 goals, 3 locked and the user at
            // 1 of 2, it is true; with the user at 2 of 2, it is false.
            var canSelect =
                challengeDetailData.GoalsLockedCount < challengeDetailData.GoalsCount &&
                challengeDetailData.UserGoalsLockedCount <
                challengeDetailData.Rules.MaxCountOfItemsLockedByUser;

            // This is true only for club admins and superadmins. A plain member
            // or a missing club gives false.
            var isClubAdminOrOwner = clubDetailData is
            {
                ClubUserData:
                {
                    UserRole: GroupUserRole.Admin or GroupUserRole.Owner
                }
            };

            // The empty-state text shows when the sorted set, after filtering, has no routes.
            noRoutesText.SetDisplay(!unlockedSortedRoutes.Any());

            foreach (var route in unlockedSortedRoutes)
            {
                // Each tile is cloned from the template taken in LoadViews. After the grid margins
                // are applied, the width is forced to 49% and the right margin to 0.
                var goalsListItemAsset = routeItemAsset.CloneTree();
                var goalsListItem = new ClubChallengeRouteTile(
                    goalsListItemAsset,
                    clubChallengeManager,
                    userFirebaseUid,
                    route,
                    listItemMode,
                    RequiresUnlockConfirmation,
                    OpenUnlockRouteWarningDialog,
                    ct,
                    canSelect,
                    isClubAdminOrOwner,
                    () => { LoadContent(ct, true).AsyncCall(); });
                goalsListItem.SetGridMargins();
                goalsListItem.Root.style.width = new Length(49, LengthUnit.Percent);
                goalsListItem.Root.style.marginRight = 0;
                // The tile is stored as the element's dataSource, so SetUpNavigation can find the
                // tile again from the element.
                goalsListItem.Root.dataSource = goalsListItem;
                routesList.Add(goalsListItem.Root);
            }
        }

        /// <summary>
        /// The route passed in is not used. The result is true exactly when the club's locked count
        /// equals the minimum; for example, with both at 3 it is true, and at 4 or at 2 it is
        /// false.
        /// </summary>
        private bool RequiresUnlockConfirmation(ClubChallengeRouteViewModel routeData)
        {
            return challengeDetailData.GoalsLockedCount ==
                   challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge;
        }

        private void OpenSortingScreen()
        {
            // The sorting screen is pushed by address and cast. Its apply callback is SortSet, and
            // it starts from the controller's current settings.
            var sortingScreen =
                (Screens.Push(new SortingScreenAddress(ScreenType.CollectionSortingScreen)) as SortingScreen);
            sortingScreen.OnSortApply = SortSet;
            sortingScreen.SetSort(routeSortingController.CurrentSortSettings());
        }

        private void OpenFiltersScreen()
        {
            // The filter screen is created directly and starts from the controller's current
            // filter.
            var screen = UitkScreensManager.Instance.InstantiateScreen<ClubChallengeRoutesFiltersScreen>();
            screen.Init(routeSortingController.FilterType);
            screen.OnFilterApply = FilterSet;
            screen.OnFilterReset = FilterReset;
            Screens.Push(screen);
        }

        private void SortSet(SortSettings sort)
        {
            UpdateSortButton(sort);
            routeSortingController.SortSet(sort.SortKey, sort.SortOrder);
            // keepOrder is left false here, so a new sort really reorders the tiles, and
            // routeOrder is replaced by the new order.
            DisplayRoutes(cts.Token);
            ReScan();
        }

        private void FilterSet(ClubChallengeRouteFilterType filter)
        {
            routeSortingController.FilterSet(filter);
            UpdateFiltersButton();
            DisplayRoutes(cts.Token);
            ReScan();
        }

        private void FilterReset()
        {
            // Resetting means the AllRoutes filter. As with FilterSet, the tiles are rebuilt in
            // fresh sorted order.
            routeSortingController.FilterSet(ClubChallengeRouteFilterType.AllRoutes);
            UpdateFiltersButton();
            DisplayRoutes(cts.Token);
            ReScan();
        }

        private void UpdateFiltersButton()
        {
            filtersButton.text = routeSortingController.GetFilterText();
        }

        private void UpdateSortButton(SortSettings sort)
        {
            sortButtonValueLabel.text = sort.Options.GetSortKeyText(sort.SortKey);
        }

        private void ResetCts()
        {
            // The old source is cancelled before it is disposed, so awaits still running see the
            // cancellation rather than a disposed source.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        private void GoToRoutesSection()
        {
            // Only the vertical offset changes; the horizontal offset is kept.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, RoutesSectionScrollViewOffset);
        }

        private void ShowRulesScreen()
        {
            // Opened from the description element. It shows the logo, the goal count and both
            // locking limits from the last load.
            var screen = Screens.Create<ClubChallengeRulesScreen>();
            screen.SetData(challengeDetailData.LogoImageUrl,
                challengeDetailData.GoalsCount,
                challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge,
                challengeDetailData.Rules.MaxCountOfItemsLockedByUser);

            Screens.Push(screen);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // While loading, only the status bar and content menu take part in navigation, and the
            // menu gets default focus.
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, default, default, contentMenu, default);

                contentMenu.NestedNavigation(navigation, default, default, default, statusBar);

                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                // On error, the try-again button gets default focus, with the status bar as its up
                // neighbour and the content menu as its left neighbour.
                statusBar.NestedNavigation(navigation, default, tryAgainButton, contentMenu, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(tryAgainButton));

                tryAgainButton.Navigation(navigation).Up(statusBar).Left(contentMenu);

                navigation.Default = tryAgainButton;
            }
            else
            {
                // Every focusable element under root first gets root as all four neighbours. Route
                // tiles then set up their own navigation, and the status bar and menu link to the
                // content view.
                var gatherRoot = root.Query().Where(x => x.focusable).ToList();
                foreach (var gather in gatherRoot)
                {
                    gather.Navigation(navigation).Left(root).Right(root).Up(root).Down(root);
                }

                foreach (var routesListItem in routesList.Children())
                {
                    (routesListItem.dataSource as ClubChallengeRouteTile)?.SetUpNavigation(navigation);
                }

                statusBar.NestedNavigation(navigation, default, content, contentMenu, default);

                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(content));

                navigation.Default = contentMenu;
            }
        }
    }
}
