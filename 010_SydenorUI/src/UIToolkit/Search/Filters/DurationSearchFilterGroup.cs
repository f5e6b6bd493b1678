/*
 * Drives the workout duration filter with four buttons: three presets for short, medium and long
 * workouts, and one custom chip for any other range. UpdateButtons requires WorkoutFilterData and
 * matches the stored minute range against the exact preset bounds. A match selects that preset and
 * keeps it visible. Any other active range hides the presets and shows the custom chip with a
 * generated label. When showOnlyCheckedTags is set, unselected presets are hidden so only the
 * active choice remains.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Workout.Search.Model;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class DurationSearchFilterGroup : SearchFilterGroup
    {
        private readonly SearchFilterButton buttonDuration;
        private readonly SearchFilterButton buttonShort;
        private readonly SearchFilterButton buttonMedium;
        private readonly SearchFilterButton buttonLong;

        private string DurationStr => I18n.Get("SearchFilterDuration");

        public DurationSearchFilterGroup() : base()
        {
            Slug = "virtual-duration";

            // The interpolated constants give fixed starting labels such as " 0+ min".
            // SetDurationText replaces the custom chip's text whenever a non-preset range is
            // active.
            buttonDuration = AddButton("virtual-duration", DurationStr + $" {0}+ min", "virtual-duration");
            buttonShort = AddButton($"virtual-short", $"< {30}min", $"virtual-short", "Images/Design3/icon-duration-short");
            buttonMedium = AddButton($"virtual-medium", $"{30}-{60}min", $"virtual-medium", "Images/Design3/icon-duration-medium");
            buttonLong = AddButton($"virtual-long", $"> {60}min", $"virtual-long", "Images/Design3/icon-duration-long");

            PossibleButtons = new List<SearchFilterButton>
            {
                buttonDuration,
                buttonShort,
                buttonMedium,
                buttonLong
            };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            WorkoutFilterData data;

            if (filterState is WorkoutFilterData workoutData)
                data = workoutData;
            else
                throw new ArgumentException("Workout specific filter group must be set by WorkoutFilterData");

            UpdateButtons(data, showOnlyCheckedTags);
        }

        private void UpdateButtons(WorkoutFilterData filterState, bool showOnlyCheckedTags)
        {
            // With no duration filter active, the custom chip is hidden and all three presets are
            // unselected. The presets stay visible unless only checked tags are wanted.
            if (!filterState.AffectsDuration)
            {
                buttonDuration.SetDisplay(false);

                buttonShort.SetDisplay(!showOnlyCheckedTags);
                buttonMedium.SetDisplay(!showOnlyCheckedTags);
                buttonLong.SetDisplay(!showOnlyCheckedTags);

                buttonShort.Selected = false;
                buttonMedium.Selected = false;
                buttonLong.Selected = false;
                    
                return;
            }

            // Presets are recognised only by exact bounds: (null, 30) is short, (30, 60) is medium
            // and (60, null) is long. A range such as (30, 90) falls through to the custom branch.
            if (filterState.Duration.Item1 == null && filterState.Duration.Item2 == 30)
            {
                buttonDuration.SetDisplay(false);

                buttonShort.SetDisplay(true);
                buttonMedium.SetDisplay(!showOnlyCheckedTags);
                buttonLong.SetDisplay(!showOnlyCheckedTags);

                buttonShort.Selected = true;
                buttonMedium.Selected = false;
                buttonLong.Selected = false;
            }
            else if (filterState.Duration.Item1 == 30 && filterState.Duration.Item2 == 60)
            {
                buttonDuration.SetDisplay(false);

                buttonMedium.SetDisplay(true);
                buttonShort.SetDisplay(!showOnlyCheckedTags);
                buttonLong.SetDisplay(!showOnlyCheckedTags);

                buttonShort.Selected = false;
                buttonMedium.Selected = true;
                buttonLong.Selected = false;
            }
            else if (filterState.Duration.Item1 == 60 && filterState.Duration.Item2 == null)
            {
                buttonDuration.SetDisplay(false);

                buttonLong.SetDisplay(true);
                buttonShort.SetDisplay(!showOnlyCheckedTags);
                buttonMedium.SetDisplay(!showOnlyCheckedTags);

                buttonShort.Selected = false;
                buttonMedium.Selected = false;
                buttonLong.Selected = true;
            }
            else
            {
                // A custom range is shown only on the custom chip, so all three presets are hidden
                // whatever showOnlyCheckedTags says.
                buttonDuration.SetDisplay(true);
                SetDurationText(filterState.Duration.Item1, filterState.Duration.Item2);

                buttonShort.SetDisplay(false);
                buttonMedium.SetDisplay(false);
                buttonLong.SetDisplay(false);

                buttonDuration.Selected = true;
            }
        }

        private void SetDurationText(int? min, int? max)
        {
            // With no upper bound the label is open-ended, so min 45 gives "45+ min". Otherwise a
            // missing lower bound prints as 0, so (null, 90) gives "0-90 min".
            buttonDuration.Text = max == null
                ? $"{DurationStr} {min}+ min"
                : $"{DurationStr} {min ?? 0}-{max} min";
        }
    }
}
