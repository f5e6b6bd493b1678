/*
 * Plays the requested progress-report stages one after another as animations, then closes the
 * screen. Set turns each stage value into one of six prebuilt stage widgets, fills that widget
 * from the view model and records it in play order. The first OnScreenAppeared starts PlayAsync
 * once, and later appearances do nothing. PlayAsync waits a short delay, plays each widget in turn
 * and then closes. An all-time record stage directly followed by an achievements stage plays as
 * one joined animation. The skip button, escape, normal completion and any failure all lead to
 * Close, which cancels the single shared token so the running sequence stops where it is.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.ProgressReport;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Wait before the first stage starts. It goes through ProgressReportAnimatedTiming with
        /// root as the owner, so this time only counts while root is displayed and attached to a
        /// panel.
        /// </summary>
        private const int StartDelayMs = 300;

        /// <summary>
        /// One source serves the screen's whole life, because it is never recreated. Close and
        /// OnDestroy cancel it, and every pending delay or tween in PlayAsync then ends as
        /// cancelled.
        /// </summary>
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        /// <summary>
        /// Starts empty so RecordMorphsIntoAchievements and the error log in PlayAsync work even if
        /// Set was never called.
        /// </summary>
        private IReadOnlyList<ProgressReportAnimatedStage> stages = Array.Empty<ProgressReportAnimatedStage>();
        /// <summary>
        /// Parallel to stages and in the same order. A stage value repeated in the input adds the
        /// same widget twice, holding the data from its last Set.
        /// </summary>
        private readonly List<ProgressReportAnimatedStageWidget> stageWidgets = new List<ProgressReportAnimatedStageWidget>();

        private ProgressReportAnimatedCareerStage careerStage;
        private ProgressReportAnimatedChallengesStage challengesStage;
        private ProgressReportAnimatedWeeklyQuestsStage weeklyQuestsStage;
        private ProgressReportAnimatedAllTimeRecordStage allTimeRecordStage;
        private ProgressReportAnimatedAchievementsStage achievementsStage;
        private ProgressReportAnimatedTrainingStatusStage trainingStatusStage;

        private UnityEngine.UIElements.Button skipButton;

        /// <summary>
        /// Keeps a second OnScreenAppeared from starting a second, overlapping PlayAsync.
        /// </summary>
        private bool started;
        /// <summary>
        /// Makes Close run once, and blocks it completely after OnDestroy.
        /// </summary>
        private bool closed;

        protected override bool ApplySafeLeftOffset => true;
        protected override bool ApplySafeRightOffset => true;
        public override string AnalyticName => "progress-report-animated";

        Vector2Int? IScaling.MinimumReferenceResolution => ProgressReportScaling.MinimumReferenceResolution;
        Vector2Int? IScaling.MaximumReferenceResolution => ProgressReportScaling.MaximumReferenceResolution;

        protected override void LoadViews()
        {
            base.LoadViews();
            // Each stage widget adds its hidden class and turns its display off when it is
            // constructed. All six therefore start invisible, whichever stages Set later chooses
            // to play.
            var stagesRoot = root.AssertQ("Stages");
            careerStage = new ProgressReportAnimatedCareerStage(stagesRoot.AssertQ("CareerStage"));
            challengesStage = new ProgressReportAnimatedChallengesStage(stagesRoot.AssertQ("ChallengesStage"));
            weeklyQuestsStage = new ProgressReportAnimatedWeeklyQuestsStage(stagesRoot.AssertQ("WeeklyQuestsStage"));
            allTimeRecordStage = new ProgressReportAnimatedAllTimeRecordStage(stagesRoot.AssertQ("AllTimeRecordStage"));
            achievementsStage = new ProgressReportAnimatedAchievementsStage(stagesRoot.AssertQ("AchievementsStage"));
            trainingStatusStage = new ProgressReportAnimatedTrainingStatusStage(stagesRoot.AssertQ("TrainingStatusStage"));

            skipButton = root.AssertQ<UnityEngine.UIElements.Button>("SkipButton");
            // Skipping is the same as closing: it cancels playback wherever it has reached.
            skipButton.Clicked(Close, "skip");
        }

        /// <summary>
        /// Rebuilds the play order from scratch. PlayAsync reads stageWidgets only after its start
        /// delay, so this must be called before then.
        /// </summary>
        public void Set(ProgressReportViewModel viewModel, IReadOnlyList<ProgressReportAnimatedStage> animatedStages)
        {
            stages = animatedStages;
            stageWidgets.Clear();
            foreach (var stage in stages)
            {
                stageWidgets.Add(SetStage(stage, viewModel));
            }
        }

        /// <summary>
        /// Fills the matching widget and returns it. An unknown stage value throws
        /// ArgumentOutOfRangeException, which escapes from Set.
        /// </summary>
        private ProgressReportAnimatedStageWidget SetStage(ProgressReportAnimatedStage stage, ProgressReportViewModel viewModel)
        {
            switch (stage)
            {
                case ProgressReportAnimatedStage.Career:
                    careerStage.Set(viewModel.Career);
                    return careerStage;
                case ProgressReportAnimatedStage.Challenges:
                    challengesStage.Set(viewModel.Challenges);
                    return challengesStage;
                case ProgressReportAnimatedStage.WeeklyQuests:
                    weeklyQuestsStage.Set(viewModel.WeeklyQuests);
                    return weeklyQuestsStage;
                case ProgressReportAnimatedStage.AllTimeRecord:
                    allTimeRecordStage.Set(ProgressReportAnimatedPlanner.GetAllTimeRecord(viewModel.Achievements));
                    return allTimeRecordStage;
                case ProgressReportAnimatedStage.Achievements:
                    // The record is passed only when AllTimeRecord directly precedes Achievements,
                    // and null otherwise. The stages field is already assigned in Set, so the
                    // whole order is known even while Set is still looping.
                    achievementsStage.Set(
                        viewModel.Achievements,
                        RecordMorphsIntoAchievements() ? ProgressReportAnimatedPlanner.GetAllTimeRecord(viewModel.Achievements) : null);
                    return achievementsStage;
                case ProgressReportAnimatedStage.TrainingStatus:
                    trainingStatusStage.Set(viewModel.TrainingInsights);
                    return trainingStatusStage;
                default:
                    throw new ArgumentOutOfRangeException(nameof(stage), stage, null);
            }
        }

        /// <summary>
        /// Checks neighbouring pairs. For [Career, AllTimeRecord, Achievements] the pair at index 1
        /// matches and the result is true; for [Achievements, AllTimeRecord] it is false. This must
        /// agree with the pairing test in PlayAsync.
        /// </summary>
        private bool RecordMorphsIntoAchievements()
        {
            for (var i = 0; i + 1 < stages.Count; i++)
            {
                if (stages[i] == ProgressReportAnimatedStage.AllTimeRecord && stages[i + 1] == ProgressReportAnimatedStage.Achievements)
                {
                    return true;
                }
            }

            return false;
        }

        public override void OnScreenAppeared(bool pushed)
        {
            base.OnScreenAppeared(pushed);
            if (started)
            {
                return;
            }

            started = true;
            // The returned task is discarded. PlayAsync catches its own cancellation and failures.
            _ = PlayAsync(cancellation.Token);
        }

        private async Task PlayAsync(CancellationToken token)
        {
            try
            {
                await ProgressReportAnimatedTiming.Delay(root, StartDelayMs, token);
                for (var i = 0; i < stageWidgets.Count; i++)
                {
                    // When the record widget is directly followed by the achievements widget, a
                    // single PlayIntoAsync plays both. The i++ skips the achievements widget so it
                    // is not played a second time.
                    if (ReferenceEquals(stageWidgets[i], allTimeRecordStage)
                        && i + 1 < stageWidgets.Count
                        && ReferenceEquals(stageWidgets[i + 1], achievementsStage))
                    {
                        await allTimeRecordStage.PlayIntoAsync(achievementsStage, token);
                        i++;
                        continue;
                    }

                    await stageWidgets[i].PlayAsync(token);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation only comes from Close or OnDestroy, both of which have already run,
                // so return without closing again.
                return;
            }
            catch (Exception exception)
            {
                // Any other failure is logged with the stage order and then falls through to
                // Close, just like a normal finish.
                Log.Error(exception, "Animated progress report failed, showing the static report [Stages: {Stages}]", string.Join(", ", stages));
            }

            Close();
        }

        public override void OnEscape()
        {
            base.OnEscape();
            Close();
        }

        /// <summary>
        /// Sets the flag, then cancels the token before base.Close, so pending delays resolve as
        /// cancelled and PlayAsync exits through its cancel handler.
        /// </summary>
        public override void Close()
        {
            if (closed)
            {
                return;
            }

            closed = true;
            cancellation.Cancel();
            base.Close();
        }

        /// <summary>
        /// The closed flag is set before disposal, so any later Close returns before it touches the
        /// disposed token source.
        /// </summary>
        protected override void OnDestroy()
        {
            closed = true;
            cancellation.Cancel();
            cancellation.Dispose();
            base.OnDestroy();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            // Focus starts on the skip button.
            navigation.Default = skipButton;
        }
    }
}
