/*
 * Shows which members of a club challenge fall into each progress group, in three side-by-side
 * widgets. SetAddress reads the challenge id from the screen address and starts LoadContent, which
 * fetches the challenge detail, the member profiles and the user's club roster, then hands the
 * result to OnLoaded. OnLoaded buckets MembersProgress by phase into the left, center and right
 * widgets. The ShowLoading, ShowError and ShowContent helpers keep exactly one of the loading,
 * error and content views displayed. A single CancellationTokenSource is shared by every load and
 * by Close, so a newer load or closing the screen stops an older one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Social;
using Sydenor.Backend.Translation;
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
    public class ClubChallengeMembersScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
    {
        /// <summary>
        /// Set only by SetAddress, before the first load; LoadContent sends it to the challenge
        /// manager and puts it in the failure log.
        /// </summary>
        private string challengeId;
        
        // Content Menu
        private ContentMenu contentMenu;
        private StatusBar statusBar;
        
        // Error
        private VisualElement error;
        private Button tryAgainButton;
        
        // Loading
        private VisualElement loading;
        
        // Content
        private VisualElement content;
        private Label title;
        private ScrollView scrollView;
        private ClubChallengeMembersWidget leftMembersWidget;
        private ClubChallengeMembersWidget centerMembersWidget;
        private ClubChallengeMembersWidget rightMembersWidget;
        
        private ClubChallengeManager clubChallengeManager;
        private SocialManager socialManager;
        /// <summary>
        /// Club members who take no part in the challenge; LoadContent fills it and OnLoaded passes
        /// it to the left widget only.
        /// </summary>
        private List<Sydenor.Backend.Social.Model.GroupUserData> clubMembers;
        
        public IScreenAddress Address { get; private set; }
        
        /// <summary>
        /// Replaced by ResetCts at the start of every load and cancelled in Close; a load that sees
        /// its token cancelled stops without changing the UI.
        /// </summary>
        private CancellationTokenSource cts;

        #region UI Element Setup
        protected override void Awake()
        {
            base.Awake();
            clubChallengeManager = Caliburn.Micro.IoC.Get<ClubChallengeManager>();
            socialManager = Caliburn.Micro.IoC.Get<SocialManager>();
        }
        
        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);

            // A typed address carries the id directly; a generic address of this screen type must
            // carry it in its "challenge-id" parameter.
            if (address is ClubChallengeMembersScreenAddress addr)
            {
                challengeId = addr.ChallengeId;
            }
            else
            {
                if (address.ScreenType == ScreenType.ClubChallengeMembersScreen &&
                    address.Parameters.TryGetValue("challenge-id", out var
                        idValue))
                {
                    challengeId = idValue;
                }
                else
                {
                    // Without an id no request can be built, so the screen closes and returns
                    // before any load starts.
                    Log.Error($"Invalid address {address} for {nameof(ClubChallengeMembersScreen)}");
                    Close();
                    return;
                }
            }

            // Fire-and-forget: LoadContent catches its own errors and sets the error view itself.
            LoadContent().AsyncCall();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            error = root.AssertQ(null, "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(null, "dynamic-loading");
            content = root.AssertQ(null, "dynamic-content");
            title = root.AssertQ<Label>("Title");
            scrollView = root.AssertQ<ScrollView>("ContentScrollView");

            leftMembersWidget = new ClubChallengeMembersWidget(root.AssertQ("LeftMembersWidget"));
            centerMembersWidget = new ClubChallengeMembersWidget(root.AssertQ("CenterMembersWidget"));
            rightMembersWidget = new ClubChallengeMembersWidget(root.AssertQ("RightMembersWidget"));

            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);
            
            // Retry runs the same full load path, so it shows the loading view and cancels any
            // load still running.
            tryAgainButton.Clicked(() =>
            {
                LoadContent().AsyncCall();
            });
            
            // The screen starts in the loading state until SetAddress triggers the first load.
            ShowLoading();
        }

        #endregion
        
        #region Network
        private async Task LoadContent()
        {
            ShowLoading();
            
            try
            {
                // Cancelling the previous source here means that when retry or a container update
                // overlaps a running load, only the newest load reaches OnLoaded.
                ResetCts();

                Sydenor.Backend.Social.Club.Model.ClubDetailData userClub;
                
                ClubChallengeDetailData challengeDetailData = await clubChallengeManager.GetClubChallengeDetailAsync(challengeId, cts.Token);

                // The manager returned no challenge, so OnLoaded(null) shows the error view.
                if (challengeDetailData == null)
                {
                    OnLoaded(null);
                }
                else
                {
                    var membersProfiles = await clubChallengeManager.GetMembersProfileAsync(challengeDetailData, cts.Token);
                    challengeDetailData.MembersProfilesDictionary = membersProfiles;

                    // The token is kept in a local so the remaining awaits and the final check all
                    // use this load's token, even after ResetCts swaps the field.
                    var localCts = cts.Token;

                    userClub = await socialManager.GetUserClubAsync(localCts);
                    // A user with no club gets a null roster; the left widget then receives null.
                    clubMembers = userClub == null
                        ? (List<Sydenor.Backend.Social.Model.GroupUserData>)null
                        : await socialManager.GetGroupMembersAsync(userClub.Id, userClub.MembersCount, 0,
                            ct: localCts);

                    // Club members who already have a progress entry are dropped by matching
                    // FirebaseUid. For example, roster {A, B, C} with progress for A and C leaves
                    // only B.
                    if (clubMembers != null && challengeDetailData.MembersProgress != null)
                    {
                        // Filter challenge participants
                        clubMembers.RemoveAll((member) =>
                            challengeDetailData.MembersProgress.Any((progress) =>
                                progress.FirebaseUid == member.User.FirebaseUid));
                    }

                    // Checked once more before touching the UI, so a load cancelled during the
                    // last await never overwrites newer content.
                    localCts.ThrowIfCancellationRequested();
                    OnLoaded(challengeDetailData);
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to load club challenge members data [ChallengeId: {ChallengeId}]", challengeId);
                ShowError();
            }
        }
        #endregion
        
        private void OnLoaded(ClubChallengeDetailData data)
        {
            if (data == null)
            {
                ShowError();
                Log.Warn("Failed to load club challenge members data.");
                return;
            }

            // The per-user lock limit that the Preparation buckets compare against and that every
            // widget receives.
            var maxLimit = data.Rules.MaxCountOfItemsLockedByUser;
            var members = data.MembersProgress;
            
            title.text = I18n.Get("SocialClubMembersTitle").ToUpper();
            
            // Phases other than Preparation and Riding leave the widgets unchanged but still show
            // the content view.
            switch (data.Phase)
            {
                case SoldeTia.Bff.Model.Response.ClubChallengePhase.Preparation:
                    // With a limit of 3, a member who has locked 0 items goes left, 1 or 2
                    // (locking not completed) goes center, and 3 or LockingCompleted goes right.
                    var membersWithoutLocked = members.FindAll(m => m.LockedItems.Count == 0);
                    leftMembersWidget.SetDetailedData(data, membersWithoutLocked, data.Phase, I18n.Get("SocialClubChallengeUnlockedMembersTitle"), maxLimit, true, clubMembers);
                    
                    var membersWithPartiallyLocked = members.FindAll(m =>
                        m.LockedItems.Count > 0 && m.LockedItems.Count < data.Rules.MaxCountOfItemsLockedByUser && !m.LockingCompleted);
                    centerMembersWidget.SetDetailedData(data, membersWithPartiallyLocked, data.Phase, I18n.Get("SocialClubChallengePartiallyLockedMembersTitle"), maxLimit, true);

                    var membersWithFullyLocked = members.FindAll(m => m.LockingCompleted || m.LockedItems.Count == data.Rules.MaxCountOfItemsLockedByUser);
                    rightMembersWidget.SetDetailedData(data, membersWithFullyLocked, data.Phase, I18n.Get("SocialClubChallengeFullyLockedMembersTitle"), maxLimit, false);
                    break;
                
                case SoldeTia.Bff.Model.Response.ClubChallengePhase.Riding:
                    // All() is true for an empty list, so a member with no locked items counts as
                    // not started.
                    var membersNotStarted = members.Where((progressData) => 
                        progressData.LockedItems.All((item) => !item.Completed)).ToList();
                    
                    // Only the left widget gets the non-participating club members, and the right
                    // widget gets false as its last argument where the other two get true.
                    leftMembersWidget.SetDetailedData(data, membersNotStarted, data.Phase, I18n.Get("SocialClubChallengeNotStartedMembersTitle"), maxLimit, true, clubMembers);

                    // Started means at least one locked item is completed and at least one is not.
                    // For example, 1 of 2 completed goes center.
                    var membersStarted = members.Where((progressData) =>
                        progressData.LockedItems.Any((item) => item.Completed) &&
                        progressData.LockedItems.Any((item) => !item.Completed)).ToList();
                    
                    centerMembersWidget.SetDetailedData(data, membersStarted, data.Phase, I18n.Get("SocialClubChallengeRidingMembersTitle"), maxLimit, true);
                    
                    // The Count > 0 check keeps members with no items out of this group. For
                    // example, 2 of 2 completed goes right, while 0 items stays left.
                    var membersCompleted = members.Where((progressData) =>
                        progressData.LockedItems.Count > 0 &&
                        progressData.LockedItems.All((item) => item.Completed)).ToList();
                    
                    rightMembersWidget.SetDetailedData(data, membersCompleted, data.Phase, I18n.Get("SocialClubChallengeFinishedMembersTitle"), maxLimit, false);
                    break;
            }

            ShowContent();
        }
        
        #region Show / Hide
        private void ShowError()
        {
            // Each Show helper sets all three views so exactly one is displayed, then calls ReScan
            // after the visibility change.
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
        #endregion
        
        #region Navigation

        public override void OnEscape()
        {
            Close();
        }

        protected override void SetUpNavigation(Common.Navigation.INavigationSetup navigation)
        {
            // Every focusable element under the root gets the root as its target in all four
            // directions.
            var background = root;

            var elements = background.Query();
            elements = elements.Where(x => x.focusable);

            foreach (var element in elements.ToList())
            {
                element.Navigation(navigation).Left(background)
                    .Right(background)
                    .Up(background)
                    .Down(background);
            }
        }
        #endregion

        public override void Close()
        {
            // Cancels any load still in flight before the base close, so it ends at its
            // cancellation check instead of updating views.
            cts?.Cancel();
            cts?.Dispose();
            
            base.Close();
        }

        #region AddressableScreen

        void IAddressableScreen.RequestContainerUpdate()
        {
            // Sets WithCacheOmit(true) on the address before the reload runs.
            Address.WithCacheOmit(true);
            LoadContent().AsyncCall();
        }

        #endregion
        
        #region CancellationToken Provider
        private void ResetCts()
        {
            // The old source is cancelled before disposal so any load still holding its token
            // stops. The new source then becomes the only live one.
            cts?.Cancel();
            cts?.Dispose();
            
            cts = new CancellationTokenSource();
        }
        #endregion
    }
}
