/*
 * Shows a hint telling the rider to raise or lower a target during a workout, and reports which
 * targets are missed. Every half second SparseUpdate builds a state for each attribute. It hides
 * the widget when there is no training, display is disallowed or every state is fine. Otherwise it
 * shows the up or down icon and text for the highest-priority culprit. Cadence is checked against
 * the current interval's secondary range, and power is always treated as fine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Device;
using Sydenor.UI.Training.Extensions;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.Workout.Training;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutTarget
{
    public class WorkoutTargetWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        public const float AllowedIntervalPowerDifference = 35f;
        /// <summary>
        /// Grace period: cadence is not judged while MovingTime is below this value, so no hint
        /// appears right after the start.
        /// </summary>
        private const float CheckIndicatorsInTimeAfterStart = 2;
        private WorkoutTraining training;
        private bool canBeDisplayed = true;
        private readonly AttributePriorityComparer comparer = new AttributePriorityComparer();


        private readonly Image iconLess;
        private readonly Image iconMore;
        private readonly Label label;

        public bool CanBeDisplayed
        {
            get => canBeDisplayed;
            // Setting the same value does nothing. A change re-runs SparseUpdate at once, so the
            // widget hides or reappears without waiting for the next half-second tick.
            set
            {
                if (canBeDisplayed == value)
                {
                    return;
                }
                canBeDisplayed = value;
                SparseUpdate();
            }
        } 

        /// <summary>
        /// Receives the missed attributes in priority order on every update, or an empty list when
        /// the widget is hidden or all targets are met; it may be left null.
        /// </summary>
        public Action<List<UiSydenorAttribute>> OnTargetMissedAction { get; set; }

        public WorkoutTargetWidget(VisualElement root) : base(root)
        {
            iconLess = root.AssertQ<Image>("IconLess");
            iconMore = root.AssertQ<Image>("IconMore");
            label = root.AssertQ<Label>("Label");
            // The refresh is registered in the constructor, so it runs before any training is set
            // and simply hides the widget until then.
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromSeconds(0.5));
        }

        
        private void SparseUpdate()
        {
            // Listeners still get an empty list here, so they can clear any miss state they show.
            if (training == null || !CanBeDisplayed)
            {
                SetDisplay(false);
                OnTargetMissedAction?.Invoke(new List<UiSydenorAttribute>());
                return; 
            }

            // Power is fixed at JustFine, so only cadence can currently make the widget appear.
            Dictionary<UiSydenorAttribute, AttributeIndicatorState> states = new Dictionary<UiSydenorAttribute, AttributeIndicatorState>()
            {
                {UiSydenorAttribute.Cadence, GetCadenceTargetState()},
                {UiSydenorAttribute.Power, AttributeIndicatorState.JustFine},
            };
        
            if (states.Values.All(x => x == AttributeIndicatorState.JustFine))
            {
                SetDisplay(false);
                OnTargetMissedAction?.Invoke(new List<UiSydenorAttribute>());
                return; 
            }

            SetDisplay(true);

            // Keeps only the attributes that are off and puts Power first; if both were off, the
            // list would be [Power, Cadence].
            var culpritList = states
                .Where(x=>x.Value !=  AttributeIndicatorState.JustFine)
                .Select(x=>x.Key)
                .OrderBy(x => x, comparer)
                .ToList();

            OnTargetMissedAction?.Invoke(culpritList);
        
            // First cannot fail, because the all-fine case returned above and at least one entry
            // remains.
            var mainCulprit = culpritList.First();
            switch (states[mainCulprit])
            {
                case AttributeIndicatorState.TooLow:
                    iconLess.style.display = DisplayStyle.Flex;
                    iconMore.style.display = DisplayStyle.None;
                    label.text = GetIncreaseText(mainCulprit);
                    break;
                case AttributeIndicatorState.TooHigh:
                    iconLess.style.display = DisplayStyle.None;
                    iconMore.style.display = DisplayStyle.Flex;
                    label.text = GetDecreaseText(mainCulprit);
                    break;
                case AttributeIndicatorState.JustFine:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Nothing is refreshed here; the new training is picked up on the next tick.
        /// </summary>
        public void SetTraining(WorkoutTraining trainingToSet)
        {
            training = trainingToSet;
        }

        private AttributeIndicatorState GetCadenceTargetState() 
        {
            // A missing rider or workout, or a training that is not running, counts as fine, so no
            // hint is shown.
            if (training?.MainRider == null || training.Workout == null || !training.IsRunning)
            {
                return AttributeIndicatorState.JustFine;
            }
            
            if (training.MovingTime < CheckIndicatorsInTimeAfterStart)
            {
                 return AttributeIndicatorState.JustFine;
            }
            
            var currentCadence = training.MainRider.GetCurrentValue(UiSydenorAttribute.Cadence, out var isAvailable);
            // The interval is looked up by WorkoutTime, while the grace period above uses
            // MovingTime.
            var interval = training.Workout.GetInterval(training.WorkoutTime);
            // Only intervals whose secondary target is cadence are checked, and an unavailable
            // cadence reading is also treated as fine.
            if (!isAvailable || interval.SecondaryType != SegmentType.Cadence)
            {
                return AttributeIndicatorState.JustFine;
            }

            // The bounds are inclusive: with min 80 and max 95, a cadence of 95 is fine, 96 is
            // TooHigh and 79 is TooLow.
            if (currentCadence > interval.SecondaryMax)
            {
                return AttributeIndicatorState.TooHigh;
            }

            if (currentCadence < interval.SecondaryMin)
            {
                return AttributeIndicatorState.TooLow;
            }

            return AttributeIndicatorState.JustFine; 
        }

        /// <summary>
        /// The text comes from the workout translation table; any attribute other than Cadence or
        /// Power throws.
        /// </summary>
        private static string GetIncreaseText(UiSydenorAttribute attribute)
        {
            switch (attribute)
            {
                case UiSydenorAttribute.Cadence:
                    return I18n.Workout.Get("WorkoutTrainingCadenceUp");
                case UiSydenorAttribute.Power:
                    return I18n.Workout.Get("WorkoutTrainingPowerUp");
                default:
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }
        
        private static string GetDecreaseText(UiSydenorAttribute attribute)
        {
            switch (attribute)
            {
                case UiSydenorAttribute.Cadence:
                    return I18n.Workout.Get("WorkoutTrainingCadenceDown");
                case UiSydenorAttribute.Power:
                    return I18n.Workout.Get("WorkoutTrainingPowerDown");
                default:
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }
        }
        
        /// <summary>
        /// Power sorts before every other attribute, and any other pair falls back to the enum's
        /// own order; for example, Compare(Cadence, Power) returns 1 and Compare(Power, Cadence)
        /// returns -1.
        /// </summary>
        private class AttributePriorityComparer : IComparer<UiSydenorAttribute>
        {
            public int Compare(UiSydenorAttribute x, UiSydenorAttribute y)
            {
                if (x == y)
                {
                    return 0;
                }

                if (x == UiSydenorAttribute.Power)
                {
                    return -1;
                }

                if (y == UiSydenorAttribute.Power)
                {
                    return 1;
                }

                return x.CompareTo(y);
            }
        }
    }
}
