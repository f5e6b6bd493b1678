/*
 * Lists the segments of a workout as rows, keeping the current one highlighted and a small window
 * of neighbours visible. The constructor takes the row template from the list's first sample
 * child, clears the list and registers SparseUpdate to run every 33 ms. Init stores the workout
 * and effort controller and must come before SetTraining, which reads rider FTP and weight, builds
 * the rows and starts the updates. Each update finds the current segment from workout time and
 * refreshes the average execution score, the row states and the visible window. When a segment
 * completes with stars, it plays a coin notification. MockInit drives the same path from fixed
 * sample data.
 */
using Caliburn.Micro;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.Workout.Training;
using Sydenor.Backend.Workout.Model;
using PeldaRia.Common;
using PeldaRia.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutList
{
    public class WorkoutListWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableAffected, ICustomizableMock
    {
        /// <summary>
        /// The most rows kept visible before and after the current segment.
        /// </summary>
        private const int DisplayLimitPast = 1;
        private const int DisplayLimitFuture = 5;
        /// <summary>
        /// Pixel heights used to estimate how many rows fit in the available space.
        /// </summary>
        private const float ActiveListItemHeight = 100f;
        private const float InactiveListItemHeight = 48f;

        private WorkoutEffortController effortController;
        private WorkoutTraining training;
        private WorkoutDetail workout;
        private float ftp;
        private float weight;

        private readonly VisualTreeAsset itemTemplate;
        private readonly VisualElement list;
        private readonly Label currentSegmentLabel;
        private readonly Label totalSegmentsCount;
        private readonly VisualElement workoutListSpacer;
        private readonly VisualElement executionElement;
        private readonly Label totalExecutionLabel;
        private readonly VisualElement segmentExecutionNotification;

        private int ListItemDisplayLimit
        {
            get
            {
                // If the spacer is missing, the nullable sum is null and the height falls back to
                // 0, which yields a limit of 1. With 300 px, (300 - 100) / 48 floors to 4, the
                // clamp to 0..6 keeps 4, and adding the active row gives 5.
                float visibleHeight = (list.resolvedStyle.height + workoutListSpacer?.resolvedStyle?.height) ?? 0;
                return Mathf.Clamp(
                    Mathf.FloorToInt((visibleHeight - ActiveListItemHeight) / InactiveListItemHeight),
                    0, DisplayLimitPast + DisplayLimitFuture) + 1;
            }
        }

        /// <summary>
        /// One row per workout interval, in interval order. It stays null until Populate runs.
        /// </summary>
        private WorkoutListItem[] items;

        private readonly IRideScreenCustomizationManager customizationManager;
        private RideScreenVariant rideScreenVariant;
        private TrainingStatsMainIndicatorType mainIndicatorType;
        private int currentSegmentIndex;

        public WorkoutListWidget(VisualElement root) : base(root)
        {
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();

            currentSegmentLabel = root.AssertQ<Label>("CurrentSegmentIndex");
            totalSegmentsCount = root.AssertQ<Label>("TotalSegmentsCount");

            executionElement = root.AssertQ("Execution");
            totalExecutionLabel = executionElement.AssertQ<Label>("Value");

            segmentExecutionNotification = root.AssertQ("ExecutionNotification");

            list = root.AssertQ("List");
            // The template is read from the sample child before the list is cleared, so the UXML
            // must contain at least one row.
            itemTemplate = list.Children().First().GetTemplate();

            // The spacer is optional and found by class in the parent. Its height adds to the
            // space available for rows.
            workoutListSpacer = root.parent?.Q(null, "workout-list-spacer");

            currentSegmentLabel.text = "-";
            totalSegmentsCount.text = "/-";

            list.Clear();

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(33));
        }

        public void Init(WorkoutDetail workoutToSet, WorkoutEffortController workoutEffortController, RideScreenVariant variant)
        {
            rideScreenVariant = variant;
            mainIndicatorType = customizationManager.GetMainWidget(rideScreenVariant).MainIndicatorType;

            effortController = workoutEffortController;
            workout = workoutToSet;
            effortController.OnWorkoutModified += UpdateWorkout;
        }

        /// <summary>
        /// A null training returns before clearing, so any existing rows stay. FTP and weight are
        /// read before Populate so the new rows use them.
        /// </summary>
        public void SetTraining(WorkoutTraining trainingToSet)
        {
            training = trainingToSet;
            if (training == null)
            {
                return;
            }

            ftp = (float)training.MainRider.Ftp;
            weight = (float)training.MainRider.Weight;

            list.Clear();
            if (workout?.Intervals == null || workout.Intervals.Count < 1)
            {
                return;
            }

            Populate();

            // Runs one update straight away so the rows show the correct state before the first
            // timed tick.
            SparseUpdate();
        }

        private void Populate()
        {
            var segments = workout.Intervals;
            items = new WorkoutListItem[segments.Count];

            currentSegmentLabel.text = "1";
            totalSegmentsCount.text = $"/ {segments.Count}";

            // Running total of durations, so segments of 60 s and 120 s end at 60 and 180.
            float endsAt = 0;
            for (int i = 0; i < segments.Count; i++)
            {
                WorkoutSegment segment = segments[i];
                endsAt += segment.Duration;
                WorkoutListItem item = new WorkoutListItem(itemTemplate.CloneTree(), segment, ftp, weight, endsAt, mainIndicatorType);
                list.Add(item.Root);
                items[i] = item;
            }
        }

        /// <summary>
        /// Relabels existing rows in place from the adjusted intervals, indexing items by interval
        /// position. Row timings are not recomputed.
        /// </summary>
        private void UpdateWorkout(WorkoutDetail adjustedWorkout)
        {
            if (training == null || adjustedWorkout?.Intervals == null || adjustedWorkout.Intervals.Count < 1)
            {
                return;
            }

            workout = adjustedWorkout;
            for (int i = 0; i < workout.Intervals.Count; i++)
            {
                WorkoutListItem item = items[i];
                if (item == null)
                {
                    continue;
                }

                WorkoutSegment segment = workout.Intervals[i];
                item.UpdateSegment(segment, mainIndicatorType);
            }
        }

        private void SparseUpdate()
        {
            if (training == null || workout?.Intervals == null || workout.Intervals.Count < 1)
            {
                return;
            }

            UpdateSegmentStateAndVisibility(training.WorkoutTime);
        }

        private void UpdateSegmentStateAndVisibility(double currentWorkoutDuration)
        {
            int oldIndex = currentSegmentIndex;
            // Index of the interval containing the current workout time. The label shows it
            // 1-based.
            currentSegmentIndex = workout.GetIntervalIndex(currentWorkoutDuration);
            currentSegmentLabel.text = (currentSegmentIndex + 1).ToString();

            if (training != null && !workout.IsFtpTest)
            {
                // No segment has finished yet, so a placeholder is shown and both score classes
                // are cleared.
                if (currentSegmentIndex == 0)
                {
                    totalExecutionLabel.text = "- %";
                    executionElement.EnableInClassList("perfect-score", false);
                    executionElement.EnableInClassList("great-score", false);
                }
                else
                {
                    var segmentExecutions = training.ExecutionTracker.SegmentExecutions;
                    // Averages the scores of completed segments, capped at the number tracked.
                    // Scores 90, 80 and 94 at index 3 average 88, which earns perfect-score. From
                    // 70 upward earns great-score.
                    int limit = Math.Min(currentSegmentIndex, segmentExecutions.Count);

                    double total = 0;
                    for (int i = 0; i < limit; i++)
                    {
                        total += segmentExecutions[i].AverageScore;
                    }

                    double executionsPercentage = limit > 0 ? total / limit : 0;
                    totalExecutionLabel.text = $"{executionsPercentage:0}%";

                    if (executionsPercentage >= 88)
                    {
                        executionElement.EnableInClassList("perfect-score", true);
                        executionElement.EnableInClassList("great-score", false);
                    }
                    else if (executionsPercentage >= 70)
                    {
                        executionElement.EnableInClassList("perfect-score", false);
                        executionElement.EnableInClassList("great-score", true);
                    }
                    else
                    {
                        executionElement.EnableInClassList("perfect-score", false);
                        executionElement.EnableInClassList("great-score", false);
                    }
                }
            }
            else
            {
                // With no training or during an FTP test, the whole execution summary is removed
                // from layout.
                executionElement.SetDisplay(false);
            }

            // Visible window bounds. With 10 intervals, current index 0 and a limit of 5, topIndex
            // is min(9, 5, 4) = 4 and bottomIndex is max(0, min(0, -1)) = 0, so rows 0 to 4 show.
            int limitPast = ListItemDisplayLimit;
            int topIndex = Mathf.Min(workout.Intervals.Count - 1, currentSegmentIndex + DisplayLimitFuture,
                currentSegmentIndex + (limitPast - 1));
            int bottomIndex = Mathf.Max(0,
                Mathf.Min(topIndex - (limitPast - 1), currentSegmentIndex - DisplayLimitPast));

            var executions = training?.ExecutionTracker.SegmentExecutions;

            for (int i = 0; i < items.Length; i++)
            {
                WorkoutListItem item = items[i];

                // States are reassigned on every tick. The row setter ignores values that have not
                // changed.
                if (i < currentSegmentIndex)
                {
                    item.CurrentState = WorkoutListItem.State.Previous;
                }
                else if (i == currentSegmentIndex)
                {
                    item.CurrentState = WorkoutListItem.State.Current;
                }
                else
                {
                    item.CurrentState = WorkoutListItem.State.Following;
                }

                item.SetDisplay(i >= bottomIndex && i <= topIndex);

                if (executions != null && i < executions.Count)
                {
                    item.SetExecution(executions[i], workout.IsFtpTest);
                }
            }

            // Only forward moves notify, and only for the row at the old index, which is the
            // segment just finished.
            if (currentSegmentIndex > oldIndex)
            {
                OnSegmentChanged(items[oldIndex]);
            }

            UpdateActiveItemProgress(items[currentSegmentIndex], currentWorkoutDuration);
        }

        private void UpdateActiveItemProgress(WorkoutListItem activeItem, double currentWorkoutDuration)
        {
            // Elapsed fraction of the active segment. With StartsAt 180, a duration of 120 and
            // time 210, progress is 0.25 and 90 s remain.
            float progress = (float)((currentWorkoutDuration - activeItem.StartsAt) / activeItem.Duration);
            activeItem.UpdateProgress(activeItem.EndsAt - currentWorkoutDuration, progress);
        }

        private void OnSegmentChanged(WorkoutListItem item)
        {
            // A starred segment gets a notification after 350 ms. Otherwise its row icon is just
            // revealed in place.
            if (item.ShouldTriggerNotification())
            {
                Root.schedule.Execute(() =>
                {
                    ShowExecutionNotification(item);
                }).ExecuteLater(350);
            }
            else
            {
                item.ExecutionIcon.SetVisible(true);
            }
        }

        private void ShowExecutionNotification(WorkoutListItem item)
        {
            Label label = segmentExecutionNotification.AssertQ<Label>("ExecutionLabel");
            // The status text is hidden on mobile platforms, leaving only the coin value.
            label.SetDisplay(!Platform.IsMobile);
            label.text = item.GetExecutionStatus() switch
            {
                SegmentScoreState.FullStar => I18n.Get("WorkoutExecutionNotificationPerfect").ToUpper(),
                SegmentScoreState.HalfStar => I18n.Get("WorkoutExecutionNotificationGood").ToUpper(),
                _ => ""
            };
            segmentExecutionNotification.AssertQ<Label>("CoinValue").text = $"+{item.GetEarnedCoins()}";

            // The show class is removed again after 3 s.
            segmentExecutionNotification.AddToClassList("show");
            segmentExecutionNotification.schedule.Execute(() =>
            {
                segmentExecutionNotification.RemoveFromClassList("show");
            }).ExecuteLater(3000);

            Image icon = segmentExecutionNotification.AssertQ<Image>("Icon");
            Image itemIcon = item.ExecutionIcon;
            Rect iconBound = itemIcon.worldBound;
            Rect notifBound = icon.worldBound;
            // World-space offset from the row icon to the notification icon. The row icon jumps
            // there at 2.25 times its size with no transition.
            float deltaX = notifBound.center.x - iconBound.center.x;
            float deltaY = notifBound.center.y - iconBound.center.y;
            itemIcon.style.transitionDuration = new StyleList<TimeValue>(new List<TimeValue> { new TimeValue(0, TimeUnit.Millisecond) });
            itemIcon.style.translate = new StyleTranslate(new Translate(deltaX, deltaY));
            itemIcon.style.scale = new StyleScale(new Scale(new Vector2(2.25f, 2.25f)));
            itemIcon.SetVisible(true);

            // After 3.5 s the inline transition duration is cleared so the stylesheet value
            // applies again, and the icon returns to its row at normal size.
            itemIcon.schedule.Execute(() =>
            {
                itemIcon.style.transitionDuration = StyleKeyword.Null;
                itemIcon.style.translate = new StyleTranslate(new Translate(0, 0));
                itemIcon.style.scale = new StyleScale(new Scale(Vector2.one));
            }).ExecuteLater(3500);
        }

        /// <summary>
        /// Rereads the main indicator after a customization change and relabels every row. It uses
        /// workout and items, so Populate must already have run.
        /// </summary>
        void ICustomizableAffected.OnCustomizeUpdate()
        {
            mainIndicatorType = customizationManager.GetMainWidget(rideScreenVariant).MainIndicatorType;

            for (int i = 0; i < workout.Intervals.Count; i++)
            {
                WorkoutListItem item = items[i];
                if (item == null)
                {
                    continue;
                }

                WorkoutSegment segment = workout.Intervals[i];
                item.UpdateSegment(segment, mainIndicatorType);
            }
        }

        /// <summary>
        /// Fills the widget from sample data with a fixed FTP of 120 and weight of 80, frozen at 20
        /// % of the workout. SparseUpdate stays idle because training is unset.
        /// </summary>
        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            rideScreenVariant = variant;
            mainIndicatorType = customizationManager.GetMainWidget(rideScreenVariant).MainIndicatorType;

            workout = CustomizationMockDataStore.Workout;

            ftp = 120;
            weight = 80;

            Populate();

            UpdateSegmentStateAndVisibility(workout.Duration * 0.2);

            // Reapplied every 250 ms so the visible window follows the list height once layout has
            // resolved.
            RegisterUpdateFunc(() =>
            {
                UpdateSegmentStateAndVisibility(workout.Duration * 0.2);
            }, TimeSpan.FromMilliseconds(250));
        }
    }
}
