/*
 * Shows the leaderboard for one club challenge. Once an address supplies a challenge id, the
 * screen fetches the challenge, the top clubs and the user's club in parallel off the main thread,
 * then passes them to a table widget. The screen switches between loading, error and content
 * views, and whichever view is displayed decides how controller navigation is wired. Each load
 * runs under a fresh cancellation token source. Starting a new load or closing the screen cancels
 * the previous one, so its late results are dropped. Every load touches the view fields set in
 * LoadViews, so those must exist before SetAddress starts one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class ClubChallengeLeaderboardScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
    {
        /// <summary>
        /// Filled only by SetAddress and read by every fetch and log message, so a reload always
        /// targets the same challenge.
        /// </summary>
        private string challengeId;
        /// <summary>
        /// Token source for the current load; ResetCts cancels and replaces it, and Close cancels
        /// it.
        /// </summary>
        private CancellationTokenSource cts;

        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;
        private VisualElement content;
        private ClubChallengeLeaderboardTableWidget leaderboardTableWidget;

        private ClubChallengeManager clubChallengeManager;
        private SocialManager socialManager;
        
        private ClubChallengeData challengeData;
        private ClubChallengeLeaderboardData challengeLeaderboardData;
        private ClubDetailData userClub;

        /// <summary>
        /// Passed as the count argument of the leaderboard request, next to a null argument.
        /// </summary>
        private const int NumberOfClubsToLoad = 10;

        public IScreenAddress Address { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            clubChallengeManager = IoC.Get<ClubChallengeManager>();
            socialManager = IoC.Get<SocialManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            error = root.AssertQ(className: "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(className: "dynamic-loading");
            content = root.AssertQ(className: "dynamic-content");
            leaderboardTableWidget = new ClubChallengeLeaderboardTableWidget(root.AssertQ("Leaderboard"));
            
            ScrollView contentScrollView = root.AssertQ<ScrollView>("ContentScrollView");
            BackToBeginningButton backToBeginningButton = new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), contentScrollView);
            
            // Retry cancels any load still in flight and starts a fresh non-reload load, which
            // shows the loading view again before fetching.
            tryAgainButton.Clicked(() =>
            {
                ResetCts();
                LoadContent(cts.Token, false).AsyncCall();
            });
            
            // The screen opens in the loading view, so navigation starts with only the menu and
            // status bar until data arrives.
            ShowLoading();
        }

        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            
            // Two address forms are accepted: the typed leaderboard address carrying ChallengeId,
            // or a generic address of this screen type with a "challenge-id" parameter. Any other
            // address is logged and closes the screen without loading.
            if (address is ClubChallengeLeaderboardScreenAddress leaderboardScreenAddress)
            {
                challengeId = leaderboardScreenAddress.ChallengeId;
            }
            else if (address.ScreenType == ScreenType.ClubChallengeLeaderboardScreen &&
                     address.Parameters.TryGetValue("challenge-id", out var challengeId))
            {
                this.challengeId = challengeId;
            }
            else
            {
                Log.Error("Invalid address [Screen: {Screen}, Address: {Address}]", nameof(ClubChallengeLeaderboardScreen), address);
                
                Close();
                return;
            }
            
            ResetCts();
            LoadContent(cts.Token, false).AsyncCall();
        }

        /// <summary>
        /// When reload is true the refresh runs behind the current view: the loading view is not
        /// shown, and a failure is logged without replacing visible content with the error view.
        /// </summary>
        private async Task LoadContent(CancellationToken ct, bool reload)
        {
            if (!reload)
            {
                ShowLoading();    
            }
            
            try
            {
                // The three requests start on a background thread and are awaited together, so one
                // faulted request sends control to the general catch block.
                await Awaitable.BackgroundThreadAsync();

                Task<ClubChallengeData> challengeTask = clubChallengeManager.GetClubChallengeAsync(challengeId, ct);
                Task<ClubChallengeLeaderboardData> leaderboardTask = clubChallengeManager.GetClubChallengeLeaderboardAsync(challengeId, null, NumberOfClubsToLoad, ct);
                Task<ClubDetailData> userClubTask = socialManager.GetUserClubAsync(ct);
                
                await Task.WhenAll(challengeTask, leaderboardTask, userClubTask);
                
                challengeData = challengeTask.Result;
                challengeLeaderboardData = leaderboardTask.Result;
                userClub = userClubTask.Result;

                // The switch back to the main thread comes before any UI work. The cancellation
                // check follows it, because a newer load or Close may have cancelled this token
                // while the requests ran.
                await Awaitable.MainThreadAsync();
                
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                OnLoaded(challengeData, challengeLeaderboardData, reload);    
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load club leaderboard data for challenge {ChallengeId}", challengeId);

                // The error is logged first, then the code returns to the main thread before
                // ShowError touches the views.
                await Awaitable.MainThreadAsync();
                if (!reload && !ct.IsCancellationRequested)
                {
                    ShowError();  
                }
            }
        }

        /// <summary>
        /// Only a missing challenge or leaderboard counts as a failure; a null user club is passed
        /// to the widget as it is.
        /// </summary>
        private void OnLoaded(ClubChallengeData challenge, ClubChallengeLeaderboardData data, bool reload)
        {
            if (challenge == null || data == null)
            {
                if (!reload)
                {
                    ShowError();
                }
                Log.Warn("Failed to load club leaderboard data [ChallengeId: {ChallengeId}]", challengeId);
                return;
            }

            leaderboardTableWidget.SetData(challenge.Id, data, challenge.GoalsCount, true, userClub);

            ShowContent();
        }

        /// <summary>
        /// Each Show method displays exactly one of the three views and then calls ReScan;
        /// SetUpNavigation chooses its layout from whichever view is displayed.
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
        /// In loading, only the menu and status bar link to each other and the menu is the default.
        /// In error, the try-again button joins them and becomes the default. In content, the table
        /// widget sits below the status bar and no default is set here.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar);
                
                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, down: tryAgainButton, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar.Or(tryAgainButton));
                tryAgainButton.Navigation(navigation).Up(statusBar).Left(contentMenu);
                
                navigation.Default = tryAgainButton;
            }
            else
            {
                statusBar.NestedNavigation(navigation, down: leaderboardTableWidget, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar.Or(content));
                leaderboardTableWidget.AutoNestedNavigation(navigation, up: statusBar, left: contentMenu);
            }
        }

        /// <summary>
        /// The old source is cancelled before it is replaced, so a load still holding its token
        /// sees the cancellation and skips OnLoaded.
        /// </summary>
        private void ResetCts()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// Cancels any in-flight load before the base class closes the screen.
        /// </summary>
        public override void Close()
        {
            cts?.Cancel();
            cts?.Dispose();
            base.Close();
        }

        /// <summary>
        /// Marks the address with WithCacheOmit, then reloads with reload set to true, so the
        /// current view stays visible while fresh data is fetched.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate()
        {
            Address.WithCacheOmit();
            ResetCts();
            LoadContent(cts.Token, true).AsyncCall();
        }
    }
}
