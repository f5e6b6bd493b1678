/*
 * Shows the members of one club as a sortable leaderboard with a friend-request button on each
 * row. The screen address supplies the club id and starts the first load. That load fetches
 * members and leaderboard rows off the main thread, then builds rows from a template and shows one
 * of three views: loading, error or content. Every load and friend request uses the token of the
 * single cts field. Each ResetCts cancels whatever is still running, and a sort change re-sorts
 * the cached rows instead of fetching them again. Keyboard or controller navigation is wired by
 * SetUpNavigation according to which of the three views is displayed.
 */
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social.Club
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    /// <summary>
    /// Screen for displaying a leaderboard of club members with stats and sorting options
    /// </summary>
    public class ClubLeaderboardScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
    {
        // Data properties
        private string clubId;
        /// <summary>
        /// Source of the token for the current load and for any friend request sent from a row;
        /// replacing it cancels all of them together.
        /// </summary>
        private CancellationTokenSource cts;

        // Root elements
        private ContentMenu contentMenu;
        private StatusBar statusBar;

        // Error elements
        private VisualElement error;
        private Button tryAgainButton;

        // Loading elements
        private VisualElement loading;

        // Content elements
        private VisualElement content;
        private Label distanceLabel;
        private Label elevationLabel;
        private Label indoorLabel;
        private Label outdoorLabel;
        private Label activeTimeLabel;
        private Label memberSinceLabel;
        private Button sortingButton;
        private VisualElement leaderboardItems;
        /// <summary>
        /// Row template taken from the placeholder child that the layout puts inside
        /// LeaderboardList; each row is a clone of it.
        /// </summary>
        private VisualTreeAsset leaderboardItemAsset;

        // Managers
        private SocialManager socialManager;
        private ClubLeaderboardManager leaderboardManager;

        // Data collections
        private List<GroupUserData> clubMembers;
        /// <summary>
        /// Cached sorted rows; while not null, a load only re-sorts them with the current parameter
        /// instead of asking the manager to build them again.
        /// </summary>
        private List<ClubLeaderboardScreenItemData> clubLeaderboardItemsData;

        // Sorting settings
        private ClubLeaderboardManager.SortingParameter currentSortingParameter;

        // Label styling constants
        private const string LabelStyleNormalClass = "regular24";
        private const string LabelStyleHighlightClass = "extra-bold24";
        /// <summary>
        /// Column headers in the same order as GetSortingItems, so that SetLabelsStyle can match a
        /// header by its index to the sort parameter cast to int.
        /// </summary>
        private List<Label> labels;

        // Maximum number of club members to load
        private const int ClubMaxMembers = 30;

        /// <summary>
        /// Assigned in SetAddress, and used again by RequestContainerUpdate.
        /// </summary>
        public IScreenAddress Address { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Both managers are resolved once here, before LoadViews or SetAddress can start a
            // load that needs them.
            socialManager = Caliburn.Micro.IoC.Get<SocialManager>();
            leaderboardManager = Caliburn.Micro.IoC.Get<ClubLeaderboardManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // Initialize root elements
            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            // ContentMenu gets Close as its callback, so the menu can dismiss the screen.
            statusBar = new StatusBar(root.AssertQ("StatusBar"));

            // Setup error view
            error = root.AssertQ(null, "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();

            // Setup loading view
            loading = root.AssertQ(null, "dynamic-loading");

            // Setup content view and elements
            content = root.AssertQ(null, "dynamic-content");
            ScrollView contentScrollView = root.AssertQ<ScrollView>("ContentScrollView");

            sortingButton = root.AssertQ<Button>("SortingButton");
            sortingButton.Clicked(() => { OpenSortingDropdown(sortingButton); }, "sorting-button");

            distanceLabel = root.AssertQ<Label>("DistanceTitle");
            elevationLabel = root.AssertQ<Label>("ElevationTitle");
            indoorLabel = root.AssertQ<Label>("IndoorTitle");
            outdoorLabel = root.AssertQ<Label>("OutdoorTitle");
            activeTimeLabel = root.AssertQ<Label>("ActiveTimeTitle");
            memberSinceLabel = root.AssertQ<Label>("MemberSinceTitle");
            labels = new List<Label>()
            {
                distanceLabel, elevationLabel, indoorLabel, outdoorLabel, activeTimeLabel, memberSinceLabel,
            };

            leaderboardItems = root.AssertQ<VisualElement>("LeaderboardList");
            // The template must be read from the first child before Clear removes it; with no
            // child in the layout, this indexing would throw.
            leaderboardItemAsset = leaderboardItems[0].GetTemplate();
            leaderboardItems.Clear();

            // Setup back to top button
            _ = new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), contentScrollView);

            // Set up error retry button
            tryAgainButton.Clicked(() =>
            {
                // Retry starts a fresh token and does a full load with reload false, so the
                // loading view replaces the error view while the data is fetched.
                ResetCts();
                LoadContent(cts.Token, false).AsyncCall();
            });

            // Start with loading view
            ShowLoading();
        }

        /// <summary>
        /// Sets the screen address and loads club leaderboard data
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            // Address and analytics data are stored before the type check, so even an invalid
            // address is recorded before the screen closes.
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            if (address is not ClubLeaderboardScreenAddress clubLeaderboardScreenAddress)
            {
                Log.Error($"Invalid address {address} for {nameof(ClubLeaderboardScreen)}");
                Close();
                return;
            }

            clubId = clubLeaderboardScreenAddress.ClubId;

            ResetCts();
            // The first load uses reload false, which shows the loading view and lets a failure
            // show the error view.
            LoadContent(cts.Token, false).AsyncCall();
        }

        /// <summary>
        /// Loads the leaderboard data from the club members
        /// </summary>
        private async Task LoadContent(CancellationToken ct, bool reload)
        {
            // For a reload (sort change or container update), the content already shown stays
            // visible, and a failure is only logged.
            if (!reload)
            {
                ShowLoading();
            }

            try
            {
                // The fetch and sort run on a background thread; the screen must switch back to
                // the main thread before it touches any UI element.
                await Awaitable.BackgroundThreadAsync();
                // Members are fetched again on every load, up to ClubMaxMembers (30), even when
                // the rows are only re-sorted from the cache.
                clubMembers = await socialManager.GetGroupMembersAsync(clubId, ClubMaxMembers, role: null, ct: ct);
                // Leaderboard data is fetched from the manager while none is cached; a sort change
                // re-sorts the cached list locally, and a container update clears it to fetch anew.
                clubLeaderboardItemsData = clubLeaderboardItemsData == null
                    ? await leaderboardManager.GetClubLeaderboardScreenList(clubMembers, currentSortingParameter, ct)
                    : leaderboardManager.SortLeaderboardList(clubLeaderboardItemsData, currentSortingParameter);
                await Awaitable.MainThreadAsync();
                // A load superseded by ResetCts or a new sort can still finish its awaits; this
                // check stops it from overwriting the rows of the newer load.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                OnLoaded(clubLeaderboardItemsData, reload);
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            catch (Exception e)
            {
                // The error view is shown only after the return to the main thread, because the
                // failure may have happened on the background thread.
                Log.Error(e, "Failed to load club leaderboard data for club {ClubId}", clubId);
                await Awaitable.MainThreadAsync();
                if (!reload)
                {
                    ShowError();
                }
            }
        }

        /// <summary>
        /// Processes and displays the loaded leaderboard data
        /// </summary>
        private void OnLoaded(List<ClubLeaderboardScreenItemData> data, bool reload)
        {
            // A null result is treated like a failure: the error view on a first load, and only a
            // warning when a reload returns nothing.
            if (data == null)
            {
                if (!reload)
                {
                    ShowError();
                }

                Log.Warn("Failed to load club leaderboard data.");
                return;
            }

            UpdateSortingButtonText();
            SetLabelsStyle();

            // The rows are rebuilt from scratch on each successful load, so any rows from an
            // earlier sort order are discarded.
            leaderboardItems.Clear();

            for (int i = 0; i < data.Count; i++)
            {
                ClubLeaderboardScreenItemData itemData = data[i];
                // The user id is copied into a local variable inside the loop so each row's
                // callback keeps its own id. The callback reads cts when it is clicked, so it uses
                // the current token, not the token from the moment the row was built.
                string userId = itemData.UserId;

                leaderboardItems.Add(
                    new ClubLeaderboardScreenItem(leaderboardItemAsset.CloneTree(), itemData, currentSortingParameter,
                            () => { SendFriendRequest(userId, cts.Token).AsyncCall(); }
                        )
                        .Root
                );
            }

            ShowContent();
        }

        /// <summary>
        /// Displays the error view, hides content and loading views
        /// </summary>
        public void ShowError()
        {
            // Exactly one of the three views is displayed after each Show method. The rescan lets
            // SetUpNavigation pick its branch again from the new display state.
            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            ReScan();
        }

        /// <summary>
        /// Displays the loading view, hides content and error views
        /// </summary>
        private void ShowLoading()
        {
            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            ReScan();
        }

        /// <summary>
        /// Displays the content view, hides error and loading views
        /// </summary>
        private void ShowContent()
        {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            ReScan();
        }

        /// <summary>
        /// Opens the dropdown for selecting sorting parameter
        /// </summary>
        private void OpenSortingDropdown(Button button)
        {
            // The dropdown opens with the current parameter preselected by its int value. It is as
            // wide as the button and is built from the localized option list.
            DropdownList dropdownList = new(button, GetSortingItems, (int)currentSortingParameter,
                                           button.resolvedStyle.width, "leaderboard-sorting")
            {
                PlacementOffset = new Vector2(0, 8),
                OnSelect = i =>
                {
                    // The selected position is cast straight to the enum, so GetSortingItems,
                    // labels and SortingParameter must share one order. For example, position 2
                    // selects the enum value 2 and highlights the third header, indoorLabel.
                    currentSortingParameter = (ClubLeaderboardManager.SortingParameter)i;
                    UpdateSortingButtonText();
                    SetLabelsStyle();

                    // The header text and style change right away, while the re-sort runs as a
                    // reload. The content stays on screen until OnLoaded replaces the rows.
                    cts?.Cancel();
                    cts = new CancellationTokenSource();
                    LoadContent(cts.Token, true).AsyncCall();

                    sortingButton.FireAnalytics("sorting-button/" + currentSortingParameter.ToAnalyticValue());
                }
            };

            // The button gets the "toggled" class while the dropdown is open, and the close
            // callback removes it again.
            ShowDropdown(dropdownList, () => { button.EnableInClassList("toggled", false); });
            button.EnableInClassList("toggled", true);
        }

        /// <summary>
        /// Updates the text of the sorting button to reflect the current sort option
        /// </summary>
        private void UpdateSortingButtonText()
        {
            // The guard covers calls that could arrive before LoadViews has assigned the button.
            if (sortingButton != null)
            {
                // The text is a localized prefix followed by the option text at the current
                // parameter's index in GetSortingItems.
                sortingButton.text = $"{I18n.Get("SocialClubLeaderboardSortingButton")} {GetSortingItems[(int)currentSortingParameter]}";
            }
        }

        /// <summary>
        /// Gets the list of sorting options for the dropdown
        /// </summary>
        public List<string> GetSortingItems => new List<string>
        {
            I18n.Get("SocialClubLeaderboardSortingDistance"),
            I18n.Get("SocialClubLeaderboardSortingElevation"),
            I18n.Get("SocialClubLeaderboardSortingIndoor"),
            I18n.Get("SocialClubLeaderboardSortingOutdoor"),
            I18n.Get("SocialClubLeaderboardSortingActiveTime"),
            I18n.Get("SocialClubLeaderboardSortingMemberSince")
        };

        /// <summary>
        /// Sends a friend request to another club member
        /// </summary>
        private async Task SendFriendRequest(string userId, CancellationToken cts)
        {
            try
            {
                await leaderboardManager.SendFriendRequestAsync(userId, cts);
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            catch (Exception e)
            {
                // With hideDuplicates false, each failed request shows its own toast, even when
                // several have the same text.
                new Toast(I18n.Get("SocialClubLeaderboardErrorFriendRequest"), Sydenor.UI.Common.Styles.ToastStyle.Error)
                    .Show(hideDuplicates: false);
                Log.Warn(e, "Failed to send friend request to user {UserId}", userId);
            }
            finally
            {
                // The rescan runs on success, on failure and on cancellation alike, so navigation
                // is rebuilt after a row may have changed its button.
                ReScan();
            }
        }

        /// <summary>
        /// Updates label styles to highlight the column being used for sorting
        /// </summary>
        private void SetLabelsStyle()
        {
            for (int i = 0; i < labels.Count; i++)
            {
                // Exactly one header gets the bold class and the other headers get the regular
                // class; both classes are toggled so a header never keeps both.
                bool highlight = i == (int)currentSortingParameter;
                labels[i].EnableInClassList(LabelStyleHighlightClass, highlight);
                labels[i].EnableInClassList(LabelStyleNormalClass, !highlight);
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The branch follows the view that ShowLoading, ShowError or ShowContent left
            // displayed; loading is checked first, then error, then content.
            if (loading.GetDisplay())
            {
                // Set up navigation for content menu earlier
                statusBar.NestedNavigation(navigation, up: contentMenu);
                contentMenu.NestedNavigation(navigation, down: statusBar);

                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                // Set up navigation for error view
                statusBar.NestedNavigation(navigation, down: tryAgainButton, up: contentMenu);
                contentMenu.NestedNavigation(navigation, down: statusBar.Or(tryAgainButton));
                tryAgainButton.Navigation(navigation).Up(statusBar)
                    .Left(contentMenu);

                // In the error view, focus starts on the retry button, so a single press retries
                // the load.
                navigation.Default = tryAgainButton;
            }
            else
            {
                statusBar.NestedNavigation(navigation, down: sortingButton, up: contentMenu);
                contentMenu.NestedNavigation(navigation, down: statusBar.Or(content));

                // The visible friend buttons form a vertical chain below the sort button. With
                // three buttons b0 to b2: sort goes down to b0, b0 goes up to sort and down to b1,
                // b1 goes up to b0 and down to b2, and b2 goes up to b1 with no Down set.
                List<Button> friendButtons = GetFriendButtons();
                if (friendButtons.Count > 0)
                {
                    Button first = friendButtons[0];

                    sortingButton.Navigation(navigation).Up(statusBar).Left(contentMenu).Down(first);

                    for (int i = 0; i < friendButtons.Count; i++)
                    {
                        Button button = friendButtons[i];
                        Button up = i > 0 ? friendButtons[i - 1] : sortingButton;
                        Button down = i < friendButtons.Count - 1 ? friendButtons[i + 1] : null;
                        var buttonNavigation = button.Navigation(navigation).Up(up);
                        if (down != null)
                        {
                            buttonNavigation.Down(down);
                        }
                    }
                }
                else
                {
                    // With no visible friend buttons, the sort button gets no Down target.
                    sortingButton.Navigation(navigation).Up(statusBar).Left(contentMenu);
                }

                // In the content view, focus starts on the sort button whether or not any rows
                // exist.
                navigation.Default = sortingButton;
            }
        }

        /// <summary>
        /// Gets all friend buttons from the leaderboard items
        /// </summary>
        private List<Button> GetFriendButtons()
        {
            List<Button> friendButtons = new List<Button>();

            foreach (VisualElement child in leaderboardItems.Children())
            {
                // Rows whose FriendButton is missing or hidden are skipped, so navigation never
                // lands on a button the user cannot see; the list keeps the rows' display order.
                Button friendButton = child.Q<Button>("FriendButton");
                if (friendButton != null && friendButton.GetDisplay())
                {
                    friendButtons.Add(friendButton);
                }
            }

            return friendButtons;
        }

        /// <summary>
        /// Cancels and recreates the cancellation token source
        /// </summary>
        private void ResetCts()
        {
            // The old source is cancelled before it is disposed, so any load or friend request
            // still holding its token ends with OperationCanceledException, which is ignored.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        public override void OnEscape() => Close();

        void IAddressableScreen.RequestContainerUpdate()
        {
            // Setting the cached rows to null makes the next load fetch them from the manager
            // instead of re-sorting stale rows. The reload keeps the current view visible while
            // the new rows are fetched.
            Address.WithCacheOmit(true);
            clubLeaderboardItemsData = null;
            ResetCts();
            LoadContent(cts.Token, true).AsyncCall();
        }
    }
}
