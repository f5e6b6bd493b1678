/*
 * Shows the progress report, either after a ride or as the current one, as a rider avatar with a
 * username label and two columns of widgets. LoadViews builds the widgets and hides the animated
 * parts. Set stores the view model, refills the widgets and, for reports that are not current,
 * starts the controller. The controller later pushes updated training insights through
 * SetTrainingInsights. On first appearance the screen either pushes an animated screen with
 * planned stages or schedules a timed reveal. Each part is revealed only once its timer has fired
 * and its content is ready, and LateUpdate keeps the username label gliding toward a point above
 * the avatar's head.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.ProgressReport;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.User;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Avatar;
using Sydenor.UI.UIToolkit.ProgressReport.Animated;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class ProgressReportScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Reveal removes only the hidden and direction classes, so RevealClass stays on the
        /// element once it is shown.
        /// </summary>
        private const string RevealClass = "progress-report__reveal";
        private const string RevealHiddenClass = "progress-report__reveal--hidden";
        private const string RevealFromLeftClass = "progress-report__reveal--from-left";
        private const string RevealFromRightClass = "progress-report__reveal--from-right";
        private const string InsightsFoldedClass = "progress-report__insights--folded";
        private const string CurrentClass = "progress-report--current";

        /// <summary>
        /// Both delays count from ScheduleReveal, so the rider becomes due before the rest of the
        /// content, and either part can still wait on its readiness flag.
        /// </summary>
        private const int RiderRevealDelayMs = 300;

        private const int ContentRevealDelayMs = 600;

        /// <summary>
        /// The folded class is applied first and removed after this delay, so the container starts
        /// out folded before it opens.
        /// </summary>
        private const int InsightsUnfoldDelayMs = 50;
        /// <summary>
        /// The per-frame lerp factor is 1 - exp(-12·dt). At 60 fps, dt≈0.0167 gives exp(-0.2)≈0.82,
        /// so about 18% of the remaining gap closes each frame, and the result does not depend on
        /// the frame rate.
        /// </summary>
        private const float RiderLabelFollowSharpness = 12f;

        private IUserProfileManager userProfileManager;

        private AvatarView avatarView;
        private VisualElement riderContainer;
        private Label headline;
        private VisualElement riderLabelContainer;
        private Label riderLabel;
        /// <summary>
        /// Null while no head position is known; the next known position is then taken directly,
        /// without easing.
        /// </summary>
        private Vector2? riderLabelPosition;

        private VisualElement leftColumn;
        private VisualElement rightColumn;
        private Button continueButton;
        private ContentMenu contentMenu;

        private ProgressReportCareerWidget careerWidget;
        private ProgressReportWeeklyQuestsWidget weeklyQuestsWidget;
        private VisualElement trainingInsightsContainer;
        private ProgressReportTrainingInsightsWidget trainingInsightsWidget;
        private ProgressReportCompAppPromoWidget compAppPromoWidget;
        private ProgressReportChallengesWidget challengesWidget;
        private ProgressReportRideStreakWidget rideStreakWidget;
        private ProgressReportAchievementsWidget achievementsWidget;

        private ProgressReportViewModel viewModel;
        private ProgressReportScreenController controller;

        /// <summary>
        /// Each reveal has two gates: a "due" flag set by its timer and a "ready" flag set by
        /// avatar loading or Refresh. The Try methods need both flags, so either can arrive first.
        /// </summary>
        private bool riderRevealDue;
        private bool riderReady;

        private bool contentRevealDue;
        private bool widgetsReady;

        /// <summary>
        /// Null until the first appearance computes it. It is emptied once the stages are handed to
        /// the animated screen.
        /// </summary>
        private IReadOnlyList<ProgressReportAnimatedStage> animatedStages;
        /// <summary>
        /// Never reset, so the timed reveal is scheduled at most once per instance.
        /// </summary>
        private bool revealScheduled;

        protected override bool ApplySafeLeftOffset => true;
        protected override bool ApplySafeRightOffset => true;
        public override string AnalyticName => "progress-report";
        Vector2Int? IScaling.MinimumReferenceResolution => ProgressReportScaling.MinimumReferenceResolution;
        Vector2Int? IScaling.MaximumReferenceResolution => ProgressReportScaling.MaximumReferenceResolution;

        protected override UitkScreenController CreateController()
        {
            // Kept in a field so that Set can call Init on it.
            return controller = gameObject.AddComponent<ProgressReportScreenController>();
        }

        protected override void Awake()
        {
            base.Awake();

            userProfileManager = IoC.Get<IUserProfileManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            riderContainer = root.AssertQ("AvatarView");
            avatarView = new AvatarView(riderContainer);
            // Subscribed before LoadAvatar is called below, so the loaded event cannot be missed.
            avatarView.AvatarLoaded += OnAvatarLoaded;

            riderLabelContainer = root.AssertQ("RiderLabelContainer");
            riderLabelContainer.visible = false;
            riderLabel = riderLabelContainer.AssertQ<Label>("RiderLabel");
            riderLabel.text = userProfileManager.GetUser().Username;

            headline = root.AssertQ<Label>("Headline");
            leftColumn = root.AssertQ("LeftColumn");
            rightColumn = root.AssertQ("RightColumn");

            achievementsWidget = new ProgressReportAchievementsWidget(root.AssertQ("AchievementsWidget"));
            // Achievements get their maximum width from the right column's layout width after
            // every geometry change.
            rightColumn.RegisterCallback<GeometryChangedEvent>(_ =>
                achievementsWidget.SetMaxWidth(rightColumn.layout.width));

            careerWidget = new ProgressReportCareerWidget(leftColumn.AssertQ("CareerWidget"));
            weeklyQuestsWidget = new ProgressReportWeeklyQuestsWidget(leftColumn.AssertQ("WeeklyQuestsWidget"));

            trainingInsightsContainer = rightColumn.AssertQ("TrainingInsightsContainer");
            trainingInsightsWidget =
                new ProgressReportTrainingInsightsWidget(trainingInsightsContainer.AssertQ("TrainingInsightsWidget"));

            compAppPromoWidget = new ProgressReportCompAppPromoWidget(
                trainingInsightsContainer.AssertQ("CompAppPromoWidget"), Platform.IsMobile);
            compAppPromoWidget.GetCompAppClicked += ShowCompApp;
            challengesWidget = new ProgressReportChallengesWidget(rightColumn.AssertQ("ChallengesWidget"));
            rideStreakWidget = new ProgressReportRideStreakWidget(rightColumn.AssertQ("RideStreakWidget"));
            continueButton = root.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(Close, "continue");

            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);

            avatarView.LoadAvatar(null);

            // Hiding happens before Refresh. Refresh may call TryRevealWidgets, but
            // contentRevealDue is still false, so the columns stay hidden.
            HideForReveal();
            Refresh();
        }

        public override void OnScreenAppeared(bool pushed)
        {
            base.OnScreenAppeared(pushed);

            // After the animated screen closes and this screen appears again, animatedStages is
            // empty rather than null. That path falls through to ScheduleReveal, and any later
            // appearance returns here.
            if (revealScheduled)
            {
                return;
            }

            // A null view model does not count as current, so it goes to the planner. Only a
            // current report skips the animated stages.
            animatedStages ??= viewModel?.IsAfterRide == false
                ? Array.Empty<ProgressReportAnimatedStage>()
                : ProgressReportAnimatedPlanner.GetStages(viewModel);

            if (animatedStages.Count > 0)
            {
                ScheduleAnimated();
                return;
            }

            ScheduleReveal();
        }

        private void ScheduleAnimated()
        {
            // Runs on a later scheduler tick. It bails out if another screen has come on top in
            // the meantime, or if the stages were already consumed.
            root.schedule.Execute(() =>
            {
                if (!IsOnTop || animatedStages.Count == 0)
                {
                    return;
                }

                var stages = animatedStages;
                // Cleared before the push, so when this screen reappears it does the static reveal
                // instead of opening the animated screen again.
                animatedStages = Array.Empty<ProgressReportAnimatedStage>();

                ProgressReportAnimatedScreen animatedScreen = null;

                try
                {
                    animatedScreen = Screens.Create<ProgressReportAnimatedScreen>();
                    animatedScreen.Set(viewModel, stages);
                    Screens.Push(animatedScreen);
                }
                catch (Exception e)
                {
                    Log.Error(e, "Animated progress report failed to open, showing the static one [Stages: {Stages}]",
                        string.Join(", ", stages));

                    if (animatedScreen != null)
                    {
                        // If the push got the animated screen into the stack, it is removed and
                        // closed there. Otherwise only its GameObject is destroyed.
                        if (Screens.GetScreen<ProgressReportAnimatedScreen>(s => s == animatedScreen) != null)
                        {
                            Screens.Remove(animatedScreen, closeScreen: true);
                        }
                        else
                        {
                            Destroy(animatedScreen.gameObject);
                        }
                    }

                    // Falls back to revealing the static report.
                    ScheduleReveal();
                }
            });
        }

        private void HideForReveal()
        {
            Hide(riderLabel);
            Hide(riderContainer);
            Hide(headline);
            Hide(achievementsWidget.Root);
            Hide(leftColumn, RevealFromLeftClass);
            Hide(rightColumn, RevealFromRightClass);
        }

        private static void Hide(VisualElement element, string directionClass = null)
        {
            element.AddToClassList(RevealClass);
            element.AddToClassList(RevealHiddenClass);

            if (directionClass != null)
            {
                element.AddToClassList(directionClass);
            }
        }

        private static void Reveal(VisualElement element)
        {
            element.RemoveFromClassList(RevealHiddenClass);
            element.RemoveFromClassList(RevealFromLeftClass);
            element.RemoveFromClassList(RevealFromRightClass);
        }

        private void ScheduleReveal()
        {
            if (revealScheduled)
            {
                return;
            }

            revealScheduled = true;

            root.schedule.Execute(() =>
            {
                riderRevealDue = true;
                TryRevealRider();
            }).StartingIn(RiderRevealDelayMs);

            root.schedule.Execute(() =>
            {
                contentRevealDue = true;

                // Headline and achievements appear on the timer alone. The columns also wait for
                // widgetsReady.
                Reveal(headline);
                Reveal(achievementsWidget.Root);

                TryRevealWidgets();
            }).StartingIn(ContentRevealDelayMs);
        }

        private void TryRevealRider()
        {
            if (!riderRevealDue || !riderReady)
            {
                return;
            }

            Reveal(riderLabel);
            Reveal(riderContainer);
        }

        private void TryRevealWidgets()
        {
            if (!contentRevealDue || !widgetsReady)
            {
                return;
            }

            Reveal(leftColumn);
            Reveal(rightColumn);
        }

        public void Set(ProgressReportViewModel newViewModel, Guid rideSessionId = default)
        {
            viewModel = newViewModel;

            // True only for a non-null model whose IsAfterRide is false, so a null model also
            // leads to controller.Init.
            var isCurrent = viewModel?.IsAfterRide == false;
            root.EnableInClassList(CurrentClass, isCurrent);

            Refresh();
            ReScan();

            if (!isCurrent)
            {
                // rideSessionId is Guid.Empty when the caller omits it.
                controller.Init(rideSessionId);
            }
        }

        private bool IsInsightsSlotShown => trainingInsightsWidget.GetDisplay() || compAppPromoWidget.GetDisplay();

        public void SetTrainingInsights(
            ProgressReportTrainingInsightsViewModel trainingInsights,
            ProgressReportCompAppPromoViewModel compAppPromo)
        {
            // Taken before the widgets change, to detect the slot going from hidden to shown.
            var wasShown = IsInsightsSlotShown;

            trainingInsightsWidget.Set(trainingInsights);
            compAppPromoWidget.Set(compAppPromo);
            ReScan();

            // Three cases. Now hidden: fold. Hidden to shown: fold, then unfold after the delay.
            // Shown to shown: the class is left as it is.
            if (!IsInsightsSlotShown)
            {
                trainingInsightsContainer.AddToClassList(InsightsFoldedClass);
            }
            else if (!wasShown)
            {
                trainingInsightsContainer.AddToClassList(InsightsFoldedClass);
                root.schedule.Execute(() =>
                    trainingInsightsContainer.RemoveFromClassList(InsightsFoldedClass)).StartingIn(
                    InsightsUnfoldDelayMs);
            }
        }

        private void Refresh()
        {
            if (viewModel == null)
            {
                return;
            }

            careerWidget.Set(viewModel.Career);
            weeklyQuestsWidget.Set(viewModel.WeeklyQuests);
            trainingInsightsWidget.Set(viewModel.TrainingInsights);
            compAppPromoWidget.Set(viewModel.CompAppPromo);
            // Unlike SetTrainingInsights, this sets the folded state directly, with no delayed
            // unfold.
            trainingInsightsContainer.EnableInClassList(InsightsFoldedClass, !IsInsightsSlotShown);

            // After a ride, challenges show only if the ride made challenge progress. Otherwise
            // they show if any challenges exist. The ride streak shows only when challenges do
            // not, because the widget that receives null hides itself.
            var showChallenges = viewModel.IsAfterRide
                ? viewModel.Challenges?.HasProgressInRide == true
                : viewModel.Challenges?.HasChallenges == true;

            challengesWidget.Set(showChallenges ? viewModel.Challenges : null);
            rideStreakWidget.Set(showChallenges ? null : viewModel.RideStreak);

            achievementsWidget.Set(viewModel.Achievements);

            // Only reached with a non-null model, so the columns never reveal before the widgets
            // have been filled.
            widgetsReady = true;
            TryRevealWidgets();
        }

        public override void OnEscape()
        {
            base.OnEscape();
            Close();
        }

        public override void Close()
        {
            avatarView.CloseAvatarCamera();
            base.Close();
        }

        protected override void OnDestroy()
        {
            // The null check covers a screen destroyed before LoadViews created the avatar view.
            avatarView?.CloseAvatarCamera();
            base.OnDestroy();
        }

        protected override VisualElement GetTooltipContent(string key, VisualElement target)
        {
            // The challenge and achievement tooltip keys are built by their widgets; any other key
            // goes to the base screen.
            return key switch
            {
                "ProgressReportChallengeTooltip" => challengesWidget.GetTooltipContent(key, target, GetTooltipAsset),
                "ProgressReportAchievementTooltip" => achievementsWidget.GetTooltipContent(key, target, GetTooltipAsset),
                _ => base.GetTooltipContent(key, target)
            };
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            navigation.Default = UitkNavigation.NavTarget.OneOf(contentMenu, continueButton);

            // Only elements that are focusable when navigation is set up get these links.
            foreach (var element in root.Query().Where(x => x.focusable).ToList())
            {
                element.Navigation(navigation).Left(root).Right(root).Up(root).Down(root);
            }
        }

        private void ShowCompApp()
        {
            // On mobile, a store link is opened (the Android one on Android, the other one
            // elsewhere); other platforms show the companion-app dialog.
            if (Platform.IsMobile)
            {
                UIUtils.OpenUrl(Platform.IsAndroid
                    ? "https://companion-app.example/play-store"
                    : "https://companion-app.example/app-store");
            }
            else
            {
                ShowDialog(new ProgressReportCompAppDialog());
            }
        }

        private void OnAvatarLoaded()
        {
            riderReady = true;
            TryRevealRider();
        }

        /// <summary>
        /// Runs after every Update this frame, so the label follows the avatar's position for the
        /// current frame.
        /// </summary>
        private void LateUpdate()
        {
            PlaceRiderLabel();
        }

        /// <summary>
        /// Glides the label over to wherever the avatar's head is, in the space of <see cref="riderLabelContainer"/>'s
        /// parent, and hides it while no head position is known.
        /// </summary>
        private void PlaceRiderLabel()
        {
            if (avatarView == null)
            {
                return;
            }

            var headScreen = avatarView.GetPointAboveHead(0.3f);

            // Without a head point, the label is hidden and its position is forgotten.
            if (headScreen == null)
            {
                riderLabelPosition = null;
                riderLabelContainer.visible = false;

                return;
            }

            // Converted into the parent's local space, which is the space the translate below is
            // applied in.
            var target = riderLabelContainer.parent.WorldToLocal(headScreen.Value);
            // Snaps when there is no previous position or when the gap is under 0.1 px (squared
            // length under 0.01); otherwise the label eases toward the target.
            var next = riderLabelPosition == null || (target - riderLabelPosition.Value).sqrMagnitude < 0.01f
                ? target
                : Vector2.Lerp(riderLabelPosition.Value, target,
                    1f - Mathf.Exp(-RiderLabelFollowSharpness * Time.deltaTime));

            // Skips the style write and visibility change when the position has not moved.
            if (riderLabelPosition == next)
            {
                return;
            }

            riderLabelPosition = next;
            // Made visible only once a position is known, so the label never shows at a stale
            // spot.
            riderLabelContainer.visible = true;

            riderLabelContainer.style.translate =
                new StyleTranslate(new Translate((Length)next.x, (Length)next.y));
        }
    }
}
