using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.WeeklyGoal.Model;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Quest.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.WeeklyGoals
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class WeeklyGoalsScreen: UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
    {
        private CancellationTokenSource cts;

        private VisualTreeAsset goalAsset;

        private ContentMenu contentMenu;
        private StatusBar statusBar;

        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;
        private VisualElement content;

        private VisualElement goals;

        private Label endsInLabel;
        private Label endingDateLabel;

        private VisualElement progressElements;
        private Label progressDone;
        private Label progressGoal;

        private VisualElement rewardBox;
        private Label rewardLabel;
        private Button collectRewardButton;

        public IScreenAddress Address { get; private set; }
        private WeeklyGoalManager weeklyGoalManager;
        private AllGoalsRewardData rewardData;

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();
            weeklyGoalManager = IoC.Get<WeeklyGoalManager>();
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
            
            ScrollView contentScrollView = root.AssertQ<ScrollView>("ContentScrollView");
            //Left part
            VisualElement leftPart = root.AssertQ("Header").AssertQ("LeftPart");
            endsInLabel = leftPart.AssertQ<Label>("EndsIn");
            endingDateLabel = leftPart.AssertQ<Label>("EndingDate");
            VisualElement progress = leftPart.AssertQ("Progress");
            progressElements = progress.AssertQ("ProgressElements");
            progressDone = progress.AssertQ<Label>("Done");
            progressGoal = progress.AssertQ<Label>("Goal");

            //Right part
            VisualElement rightPart = root.AssertQ("Header").AssertQ("RightPart");
            rewardBox = rightPart.AssertQ("RewardBox");
            rewardLabel = rewardBox.AssertQ<Label>("Value");
            collectRewardButton = rightPart.AssertQ<Button>("CollectReward");
            collectRewardButton.AsyncClicked(CollectReward, "all-weekly-goals/claim");
            
            goals = root.AssertQ("GoalList");
            // The list ships with one sample goal used only as the item template; it is cleared
            // once its template is kept.
            goalAsset = goals[0].GetTemplate();
            goals.Clear();
            
            _ = new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), contentScrollView);

            // Retry cancels any load still in flight so only the newest request can update the
            // screen.
            tryAgainButton.Clicked(() =>
            {
                cts?.Cancel();
                cts = new CancellationTokenSource();
                LoadContent(cts.Token)
                    .AsyncCall();
            });
            
            ShowLoading();
        }

        /// <summary>
        /// Setting the address starts the first load; a previous load for another address is
        /// cancelled.
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            cts?.Cancel();
            cts = new CancellationTokenSource();
            LoadContent(cts.Token)
                .AsyncCall();
        }

        /// <summary>
        /// With reload true the current view stays visible and a failed or empty result leaves it
        /// unchanged instead of switching to the error view.
        /// </summary>
        private async Task LoadContent(CancellationToken ct, bool reload = false)
        {
            if (!reload)
            {
                ShowLoading();
            }

            // Fetch on a background thread so the request does not stall the UI, then return to
            // the main thread before touching any visual element.
            await Awaitable.BackgroundThreadAsync();
            var data = await weeklyGoalManager.GetWeeklyGoalsAsync(false, ct);
            await Awaitable.MainThreadAsync();

            // A newer load (retry, new address or container update) cancels this token; dropping
            // the stale result keeps an older response from overwriting newer content.
            if (ct.IsCancellationRequested) return;
            OnLoaded(data.Item1, data.Item2, reload);
        }

        private void OnLoaded(System.Collections.Generic.List<WeeklyGoalData> goalData, AllGoalsRewardData info, bool reload)
        {
            // Missing reward info or an empty goal list is treated as a failed load; Max below
            // would throw on an empty list, so this check must stay first.
            if (info == null || goalData.Count == 0)
            {
                if (!reload) ShowError();
                return;
            }
            rewardData = info;
            //Left part.
            DateTime weeklyGoalEnd = goalData.Max(x => x.AvailableTo);
            endsInLabel.text = WeeklyGoalTimeHelper.GetWeeklyGoalEndText(weeklyGoalEnd);
            endingDateLabel.text = weeklyGoalEnd.ToSydenorFormattedDatetime(true);

            // A goal counts as done once it is claimable or has a completion time, so claimed and
            // unclaimed completions both fill the bar.
            int completed = goalData.Count(x => x.IsClaimable || x.CompletedAt > DateTime.MinValue);
            progressDone.text = completed.ToString();
            progressGoal.text = goalData.Count.ToString();
            progressElements.Clear();
            // One segment per goal; the first "completed" segments are lit, e.g. 3 of 5 lights
            // segments 0 to 2.
            for (int i = 0; i < goalData.Count; i++)
            {
                var element = new VisualElement();
                element.AddToClassList("progress-element");
                element.EnableInClassList("on", i < completed);
                progressElements.Add(element);
            }

            //Right part
            rewardBox.SetDisplay(info.ExperienceForCompletion > 0);
            rewardLabel.text = string.Format($"+{info.ExperienceForCompletion}");
            collectRewardButton.SetDisplay(info.IsClaimable);

            // Goal items are rebuilt from scratch on every load so a reload never duplicates
            // entries.
            goals.Clear();
            
            foreach (var goal in goalData)
            {
                var goalScript = new WeeklyGoalItem(goalAsset.CloneTree(), goal, CollectGoalReward);
                goals.Add(goalScript.Root);
            }
            
            ShowContent();
        }

        /// <summary>
        /// Failures from the claim call are logged rather than rethrown; an unsuccessful result
        /// shows an error toast.
        /// </summary>
        private async Task CollectGoalReward(WeeklyGoalData goal)
        {
            try
            {
                var success = await weeklyGoalManager.ClaimWeeklyGoal(goal.Id);
                if (success)
                {
                    var rewardScreen = UitkScreensManager.Instance.InstantiateScreen<RewardOverlayScreen>();
                    // The claimed message is published through the overlay callback rather than
                    // immediately.
                    rewardScreen.SetCoins(goal.Title, goal.CoinsForCompletion,PublishClaimMessage);
                    Screens.Push(rewardScreen);
                }
                else
                {
                    new Toast(I18n.Get("WeeklyGoalsFailedToClaimReward"), ToastStyle.Error).Show();
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "WeeklyGoals claim action failed for goal {GoalId}", goal.Id);
            }
        }
        
        private async Task CollectReward()
        {
            var success = await weeklyGoalManager.ClaimReward();
            if (success)
            {
                var rewardScreen = UitkScreensManager.Instance.InstantiateScreen<RewardOverlayScreen>();
                // Uses the reward info from the most recent successful load.
                rewardScreen.SetXp(I18n.Get("WeeklyGoalsTitle"), rewardData.ExperienceForCompletion, PublishClaimMessage);
                Screens.Push(rewardScreen);
            }
            else
            {
                new Toast(I18n.Get("WeeklyGoalsFailedToClaimReward"), ToastStyle.Error).Show();
            }
        }

        private void PublishClaimMessage()
        {
            messenger.PublishOnUIThread(new WeeklyGoalClaimedMessage());
        }
        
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

            // Focus is restored on the next frame, after the newly shown content has been laid out
            // and rescanned.
            content.schedule.Execute(RefreshOrFocusDefault);
        }
        
        /// <summary>
        /// Navigation depends on which of the three views is displayed; each view state wires only
        /// the elements visible in it.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation,
                    down: contentMenu);

                contentMenu.NestedNavigation(navigation,
                    down: statusBar);
                navigation.Default = contentMenu;
                return;
            }

            if (error.GetDisplay())
            {
                statusBar.NestedNavigation(navigation,
                    down: contentMenu,
                    left: tryAgainButton);
                contentMenu.NestedNavigation(navigation,
                    down: statusBar.Or(tryAgainButton));
                tryAgainButton.Navigation(navigation)
                    .Up(statusBar)
                    .Left(contentMenu);
                navigation.Default = tryAgainButton;
                return;   
            }
            statusBar.NestedNavigation(navigation,
                down: contentMenu,
                left: content);
            contentMenu.NestedNavigation(navigation,
                down: statusBar.Or(content),
                down: content);

            // Goal buttons link up and down among themselves; the topmost falls back to the
            // collect button, then the status bar.
            var buttons = new System.Collections.Generic.List<VisualElement>(goals.Query<Button>().ToList());
            foreach (var button in buttons)
            {
                button.Navigation(navigation)
                    .Up(collectRewardButton.Or(buttons).Or(statusBar))
                    .Left(contentMenu)
                    .Down(buttons);
            }
            
            collectRewardButton.Navigation(navigation)
                .Up(statusBar.Root)
                .Left(contentMenu.Root)
                .Down(buttons);

            // The collect button is only a default while displayed; otherwise focus goes to the
            // content menu.
            navigation.Default = collectRewardButton.Or(contentMenu);
        }

        /// <summary>
        /// Marks the address to skip cached data and reloads in place, keeping current content
        /// visible during the refresh.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate()
        {
            Address.WithCacheOmit();
            cts?.Cancel();
            cts = new CancellationTokenSource();
            LoadContent(cts.Token,true)
                .AsyncCall();
        }
    }
}
