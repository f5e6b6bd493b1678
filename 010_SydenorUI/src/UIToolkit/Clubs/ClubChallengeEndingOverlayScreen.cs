/*
 * Shows the end of a club challenge as a timed overlay in two phases. LoadViews finds the elements
 * and resets the screen to phase 1, with the background carrying only the preparation class. Init
 * must then fill in the logos, stats and reward values. The first time the screen appears,
 * scheduled callbacks drop the preparation class after 200 ms and switch to phase 2's stats panel
 * after 3000 ms. Continue then shows the rewards panel if any reward exists; otherwise it closes
 * the overlay and opens the challenge screen.
 */
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeEndingOverlayScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private const string PreparationClassName = "preparation";
        private const string PresentationClassName = "presentation";
        private const string ScreenAnalyticName = "club-challenge/ending-screen";
        /// <summary>
        /// The first two delays are counted from OnScreenAppeared. The panel delay is counted from
        /// each PlayPanelTransition call.
        /// </summary>
        private const long PreparationDurationMs = 200;
        private const long Phase1DurationMs = 3000;
        private const long PanelTransitionDelayMs = 50;

        /// <summary>
        /// Tracks progress through the overlay and only moves forward. Ended is phase 1; Stats and
        /// Rewards are the two panels of phase 2.
        /// </summary>
        private enum Step
        {
            Ended,
            Stats,
            Rewards,
        }

        // Phase 1 - ending
        private VisualElement background;
        private VisualElement phase1;
        private RemoteImage phase1LogoImage;

        // Phase 2 - stats / rewards
        private VisualElement phase2;
        private RemoteImage phase2LogoImage;
        private Button continueButton;
        private VisualElement statsPanel;
        private Label completedRoutesValue;
        private Label totalDistanceValue;
        private Label totalElevationValue;
        private Label totalTimeValue;

        private VisualElement rewardsPanel;
        private VisualElement coinReward;
        private Label coinRewardValue;
        private VisualElement xpReward;
        private Label xpRewardValue;
        private VisualElement cpReward;
        private Label cpRewardValue;

        private Step step = Step.Ended;
        /// <summary>
        /// True when coins, experience or club points has non-empty text. Continue uses it to
        /// decide between showing rewards and leaving.
        /// </summary>
        private bool hasRewards;
        /// <summary>
        /// Keeps OnScreenAppeared from scheduling the timed sequence a second time if the screen
        /// appears again.
        /// </summary>
        private bool isSequenceStarted;
        private string challengeId;

        public override string AnalyticName => ScreenAnalyticName;
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1600, 900);

        public override void OnEscape() => Close();

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            background = root.AssertQ("ScreenBackground");

            phase1 = root.AssertQ("Phase1");
            phase1LogoImage = phase1.AssertQ<RemoteImage>("LogoImage");

            phase2 = root.AssertQ("Phase2");
            phase2LogoImage = phase2.AssertQ<RemoteImage>("LogoImage");
            continueButton = phase2.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(Continue);

            statsPanel = phase2.AssertQ("StatsPanel");
            completedRoutesValue = statsPanel.AssertQ("CompletedRoutes").AssertQ<Label>("Value");
            totalDistanceValue = statsPanel.AssertQ("TotalDistance").AssertQ<Label>("Value");
            totalElevationValue = statsPanel.AssertQ("TotalElevation").AssertQ<Label>("Value");
            totalTimeValue = statsPanel.AssertQ("TotalTime").AssertQ<Label>("Value");

            rewardsPanel = phase2.AssertQ("RewardsPanel");
            coinReward = rewardsPanel.AssertQ("CoinReward");
            coinRewardValue = coinReward.AssertQ<Label>("Value");
            xpReward = rewardsPanel.AssertQ("XpReward");
            xpRewardValue = xpReward.AssertQ<Label>("Value");
            cpReward = rewardsPanel.AssertQ("CpReward");
            cpRewardValue = cpReward.AssertQ<Label>("Value");

            phase1.SetDisplay(true);
            phase2.SetDisplay(false);

            // The background starts with preparation and without presentation. The scheduled steps
            // later remove preparation and toggle presentation.
            background.RemoveFromClassList(PresentationClassName);
            background.AddToClassList(PreparationClassName);
        }

        public void Init(ClubChallengeDetailData challenge, ClubChallengeLeaderboardItemData clubResult, string userId)
        {
            challengeId = challenge.Id;
            phase1LogoImage.Url = challenge.LogoImageUrl;
            phase2LogoImage.Url = challenge.LogoImageUrl;

            // Every value comes back as a formatted string. A null or empty reward string means
            // that reward is absent.
            var results = ClubChallengeHelper.GetFormatedResults(challenge, clubResult, userId);

            completedRoutesValue.text = results.CompletedAndTotalRoutes;
            totalDistanceValue.text = results.TotalDistance;
            totalElevationValue.text = results.TotalElevation;
            totalTimeValue.text = results.TotalRidingTime;

            // Each reward row is hidden when its string is null or empty. For example, Coins = ""
            // hides CoinReward while the XP row can still show.
            coinReward.SetDisplay(!string.IsNullOrEmpty(results.Coins));
            coinRewardValue.SetTextOrHide(results.Coins);

            xpReward.SetDisplay(!string.IsNullOrEmpty(results.Experience));
            xpRewardValue.SetTextOrHide(results.Experience);

            cpReward.SetDisplay(!string.IsNullOrEmpty(results.Points));
            cpRewardValue.SetTextOrHide(results.Points);

            // Example: Coins and Experience empty but Points set gives true, so the first Continue
            // press shows rewards instead of leaving.
            hasRewards = !string.IsNullOrEmpty(results.Coins)
                      || !string.IsNullOrEmpty(results.Experience)
                      || !string.IsNullOrEmpty(results.Points);
        }

        public override void OnScreenAppeared(bool pushed)
        {
            base.OnScreenAppeared(pushed);

            if (isSequenceStarted)
                return;
            isSequenceStarted = true;

            background.schedule.Execute(() =>
            {
                background.RemoveFromClassList(PreparationClassName);
            }).ExecuteLater(PreparationDurationMs);
            // Both callbacks run on the background element's scheduler. ShowStats fires at 3000
            // ms, well after preparation is removed at 200 ms.
            background.schedule.Execute(ShowStats).ExecuteLater(Phase1DurationMs);
        }

        private void Continue()
        {
            // From Stats with rewards, the first press shows the rewards panel. In every other
            // case, including Rewards, Stats without rewards and Ended, the press closes the
            // overlay.
            if (step == Step.Stats && hasRewards)
            {
                ShowRewards();
                return;
            }
            Close();
            // Opens the challenge screen with the id stored by Init. If Init never ran,
            // challengeId is null.
            Screens.Push(new ClubChallengeScreenAddress(challengeId));
        }

        private void ShowStats()
        {
            // Only acts from Ended, so a late or repeated call cannot reset the panels once the
            // user has moved on to rewards.
            if (step != Step.Ended)
                return;

            step = Step.Stats;
            phase1.SetDisplay(false);
            phase2.SetDisplay(true);
            statsPanel.SetDisplay(true);
            rewardsPanel.SetDisplay(false);

            PlayPanelTransition();
            ReScan();
        }

        private void ShowRewards()
        {
            step = Step.Rewards;
            statsPanel.SetDisplay(false);
            rewardsPanel.SetDisplay(true);
            // The label switches to the localized leaderboard text in upper case, because the next
            // press leaves for the challenge screen.
            continueButton.text = I18n.Get("ClubChallengeEndingSeeLeaderboardsButton").ToUpper();

            PlayPanelTransition();
        }

        private void PlayPanelTransition()
        {
            // Presentation is removed now and added back 50 ms later rather than at once. Because
            // the class is absent for that interval, each panel switch goes through the class
            // change again instead of being a no-op.
            background.RemoveFromClassList(PresentationClassName);
            background.schedule.Execute(() =>
            {
                background.AddToClassList(PresentationClassName);
            }).ExecuteLater(PanelTransitionDelayMs);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Does not call base.SetUpNavigation; the only setting here makes the continue button
            // the default focus.
            navigation.Default = continueButton;
        }
    }
}
