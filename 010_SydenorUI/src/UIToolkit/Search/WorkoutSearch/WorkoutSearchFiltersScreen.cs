/*
 * Shows an overlay screen for editing a workout search filter. The user sets a duration range with
 * a min-max slider and two integer fields that stay in step, picks tag buttons grouped by
 * category, and sets an all-public toggle. Init must run after the views are loaded: it stores the
 * incoming filter, builds the tag buttons and writes the filter into the controls. Each control
 * change replaces Filter with a new WorkoutFilterData that copies the fields it does not touch, so
 * Filter holds all of the screen's state. Apply closes the screen and passes Filter to
 * FilterApplied; Clear resets it and leaves the screen open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Slider;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.WorkoutSearch
{
    public class WorkoutSearchFiltersScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "workout-search-filters";

        protected override bool ApplySafeRightOffset => true;

        /// <summary>
        /// Builds one SearchFilterButton per tag and puts each instance in both the flat list and
        /// its group's list, so a selection change made through either list shows in both.
        /// </summary>
        private class TagCategories
        {
            public List<SearchFilterButton> AllButtons { get; } = new();
            public List<(string tagGroup, string tagGroupName, List<SearchFilterButton> buttons)> Categories { get; } =
                new();

            public TagCategories(IReadOnlyList<SearchTagGroup> tags)
            {
                foreach (var tagGroup in tags)
                {
                    // The tuple is a value, but its list is a reference, so the buttons added
                    // below still reach the copy stored in Categories.
                    var category = (tagGroup.Slug, tagGroup.Name, new List<SearchFilterButton>());
                    foreach (var tagData in tagGroup.Tags)
                    {
                        // The tag slug is passed as the first and third argument and is also the
                        // icon key; a tag with no sprite at that path gets a null icon.
                        var button = new SearchFilterButton(tagData.Slug,
                            tagData.Name,
                            tagData.Slug,
                            TryGetAutoIcon(tagData.Slug));
                        AllButtons.Add(button);
                        category.Item3.Add(button);
                    }

                    Categories.Add(category);
                }
            }
        }

        /// <summary>
        /// PopulateTags drops tag groups with this slug, because duration is edited with the slider
        /// and fields instead of buttons.
        /// </summary>
        private const string DurationSlug = "duration";
        /// <summary>
        /// Inclusive bounds in minutes or units the slider shows; a null bound in Filter means
        /// open-ended, and the slider shows it at these ends.
        /// </summary>
        private static readonly (int Min, int Max) DurationRange = (1, 180);

        public WorkoutFilterData Filter { get; set; } = WorkoutFilterData.DefaultState;

        private MinMaxSlider durationSlider;
        private IntegerFieldContainer durationMinField;
        private IntegerFieldContainer durationMaxField;
        private VisualElement categories;
        private VisualTreeAsset categoryItemTemplate;
        private Toggle allPublicToggle;
        private Button closeButton;
        private Button applyButton;
        private Button clearButton;

        private TagCategories tags;

        public Action<WorkoutFilterData> FilterApplied { get; set; }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            var durationSection = root.AssertQ("DurationSection");
            durationSlider = durationSection.AssertQ<MinMaxSlider>("Slider");
            durationMinField = new IntegerFieldContainer(durationSection.AssertQ("MinContainer"));
            durationMaxField = new IntegerFieldContainer(durationSection.AssertQ("MaxContainer"));

            categories = root.AssertQ("CategoriesSections");
            // The template is read first and then removed by Clear with the other children, so the
            // container holds only categories cloned from it.
            categoryItemTemplate = categories.AssertQ("CategoryTemplate").GetTemplate();
            categories.Clear();

            var optionsSection = root.AssertQ("OptionsSection");
            allPublicToggle = optionsSection.AssertQ("AllPublic").AssertQ<Toggle>();

            var background = root.AssertQ("ClickBackground");
            closeButton = root.AssertQ<Button>("CloseButton");

            var buttonsSection = root.AssertQ("ButtonsSection");
            applyButton = buttonsSection.AssertQ<Button>("Apply");
            clearButton = buttonsSection.AssertQ<Button>("Clear");

            durationMinField.PlaceholderText = "0";
            // An empty max field reads "180+", and an empty min field reads "0", to show that no
            // bound is set.
            durationMaxField.PlaceholderText = $"{DurationRange.Max}+";
            durationSlider.lowLimit = DurationRange.Min;
            durationSlider.highLimit = DurationRange.Max;

            durationSlider.RegisterValueChangedCallback(DurationSliderChanged);
            durationSlider.HandleNavigationFocus();

            durationMinField.OnChanged = DurationMinFieldChanged;
            durationMaxField.OnChanged = DurationMaxFieldChanged;
            allPublicToggle.Toggled(SetAllPublic, "allpublic");

            background.Clicked(Close);
            closeButton.Clicked(Close);
            // Close runs first, then FilterApplied receives Filter as it stands at the moment
            // Apply is pressed.
            applyButton.Clicked(() =>
            {
                Close();
                FilterApplied?.Invoke(Filter);
            }, "applyfilters");
            // Clear does not raise FilterApplied, so the caller sees the reset only if Apply is
            // pressed afterwards.
            clearButton.Clicked(() =>
            {
                Filter = WorkoutFilterData.DefaultState;
                UpdateValues();
            }, "clearfilters");
        }

        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// Uses categories and the template set in LoadViews, so that must run first; ReScan comes
        /// last, once the new tag buttons are in the tree.
        /// </summary>
        public void Init(WorkoutFilterData filterState, IReadOnlyList<SearchTagGroup> tagGroups)
        {
            Filter = filterState;
            PopulateTags(tagGroups);
            UpdateValues();
            ReScan();
        }

        /// <summary>
        /// Writes Filter into every control without notify, so no change callback fires and
        /// rebuilds Filter. Example: Duration (null, 60) puts the slider at (1, 60), leaves the min
        /// field empty and shows 60 in the max field.
        /// </summary>
        private void UpdateValues()
        {
            durationSlider.SetValueWithoutNotify(new Vector2(Filter.Duration.Min ?? DurationRange.Min,
                Filter.Duration.Max ?? DurationRange.Max));
            durationMinField.SetValueWithoutNotify(Filter.Duration.Min);
            durationMaxField.SetValueWithoutNotify(Filter.Duration.Max);
            UpdateTags(Filter.SelectedTags);
            allPublicToggle.SetValueWithoutNotify(Filter.AllPublic);
        }

        /// <summary>
        /// Replaces any earlier categories and buttons. A null tag list yields no categories, and
        /// tags is then empty instead of null, so UpdateTags still works.
        /// </summary>
        private void PopulateTags(IReadOnlyList<SearchTagGroup> tagData)
        {
            categories.Clear();

            var tagGroups =
                tagData?.Where(x => !x.Slug.Equals(DurationSlug))
                    .ToList() ?? [];
            tags = new TagCategories(tagGroups);
            foreach (var category in tags.Categories)
            {
                var item = categoryItemTemplate.CloneTree();

                item.AssertQ<Label>("Header").text = category.tagGroupName.ToUpperInvariant();

                var buttonContainer = item.AssertQ("Buttons");
                buttonContainer.Clear();
                foreach (var button in category.buttons)
                {
                    // The foreach variable is fresh on each pass, so each handler toggles its own
                    // button. The event arguments are ignored, and ToggleTag does the flipping
                    // itself.
                    button.SelectionChanged = (_, _) => { ToggleTag(button); };
                    buttonContainer.Add(button.Root);
                }

                categories.Add(item);
            }
        }

        /// <summary>
        /// Selects a button exactly when its slug is in selectedTags. Slugs with no matching button
        /// stay in Filter untouched. This needs PopulateTags to have run, because tags is null
        /// before that.
        /// </summary>
        private void UpdateTags(IReadOnlyList<string> selectedTags)
        {
            foreach (var (_, _, buttons) in tags.Categories)
            {
                buttons.ForEach(x => { x.Selected = selectedTags.Contains(x.Slug); });
            }
        }

        /// <summary>
        /// Flips the button, then rebuilds the tag list from Filter. Example: with ["a","b"],
        /// turning "c" on gives ["a","b","c"], and Distinct keeps a repeat out. Turning "a" off
        /// gives ["b"].
        /// </summary>
        private void ToggleTag(SearchFilterButton button)
        {
            button.Selected = !button.Selected;
            var currentTags = button.Selected
                ? Filter.SelectedTags.Concat([button.Slug]).Distinct().ToList()
                : Filter.SelectedTags.Except([button.Slug]).ToList();

            Filter = new WorkoutFilterData(
                Filter.Duration.Min,
                Filter.Duration.Max,
                Filter.SearchedText,
                currentTags,
                Filter.AllPublic);
        }

        private void SetAllPublic(bool value)
        {
            Filter = new WorkoutFilterData(
                Filter.Duration.Min,
                Filter.Duration.Max,
                Filter.SearchedText,
                Filter.SelectedTags,
                value);
        }

        /// <summary>
        /// Rounds both handles and maps a handle at a range end to null, so the ends mean no bound.
        /// Example: (1.4, 180) rounds to 1 and 180 and gives (null, null), with both fields empty.
        /// (30.6, 95.2) gives (31, 95).
        /// </summary>
        private void DurationSliderChanged(ChangeEvent<Vector2> evt)
        {
            var minValue = Mathf.RoundToInt(evt.newValue.x);
            var maxValue = Mathf.RoundToInt(evt.newValue.y);

            int? min;
            // The check uses <= and >= rather than equality, so a rounded value at or past a limit
            // is treated as the open end.
            if (minValue <= DurationRange.Min)
            {
                min = null;
                durationMinField.SetValueWithoutNotify(null);
            }
            else
            {
                min = minValue;
                durationMinField.SetValueWithoutNotify(minValue);
            }

            int? max;
            if (maxValue >= DurationRange.Max)
            {
                max = null;
                durationMaxField.SetValueWithoutNotify(null);
            }
            else
            {
                max = maxValue;
                durationMaxField.SetValueWithoutNotify(maxValue);
            }

            Filter = new WorkoutFilterData(
                min,
                max,
                Filter.SearchedText,
                Filter.SelectedTags,
                Filter.AllPublic);
        }

        /// <summary>
        /// Empty input, or input below 1, clears the minimum and moves the slider's low handle to
        /// 1. Any other input is clamped to [1, current max or 180], and both the field and the
        /// slider are then updated without notify to the clamped value.
        /// </summary>
        private void DurationMinFieldChanged(int? newValue)
        {
            var (_, maxDuration) = Filter.Duration;

            if (newValue is null || newValue < DurationRange.Min)
            {
                Filter = new WorkoutFilterData(
                    null,
                    maxDuration,
                    Filter.SearchedText,
                    Filter.SelectedTags,
                    Filter.AllPublic);

                durationMinField.SetValueWithoutNotify(null);
                durationSlider.SetValueWithoutNotify(new Vector2(DurationRange.Min, durationSlider.value.y));
            }
            else
            {
                // Example: with max 60, typing 90 stores 60; with no max, typing 500 stores 180.
                var value = Mathf.Clamp(newValue.Value, DurationRange.Min, maxDuration ?? DurationRange.Max);
                Filter = new WorkoutFilterData(
                    value,
                    maxDuration,
                    Filter.SearchedText,
                    Filter.SelectedTags,
                    Filter.AllPublic);

                durationMinField.SetValueWithoutNotify(value);
                durationSlider.SetValueWithoutNotify(new Vector2(value, durationSlider.value.y));
            }
        }

        /// <summary>
        /// This mirrors the min handler. Empty input, or input above 180, clears the maximum and
        /// moves the high handle to 180. Any other input is clamped to [current min or 1, 180].
        /// </summary>
        private void DurationMaxFieldChanged(int? newValue)
        {
            var (minDuration, _) = Filter.Duration;

            if (newValue is null || newValue > DurationRange.Max)
            {
                Filter = new WorkoutFilterData(
                    minDuration,
                    null,
                    Filter.SearchedText,
                    Filter.SelectedTags,
                    Filter.AllPublic);

                durationMaxField.SetValueWithoutNotify(null);
                durationSlider.SetValueWithoutNotify(new Vector2(durationSlider.value.x, DurationRange.Max));
            }
            else
            {
                // Example: with min 45, typing 20 stores 45; typing 0 with no min stores 1,
                // because 0 is not null and so is clamped instead of cleared.
                var value = Mathf.Clamp(newValue.Value, minDuration ?? DurationRange.Min, DurationRange.Max);
                Filter = new WorkoutFilterData(
                    minDuration,
                    value,
                    Filter.SearchedText,
                    Filter.SelectedTags,
                    Filter.AllPublic);

                durationMaxField.SetValueWithoutNotify(value);
                durationSlider.SetValueWithoutNotify(new Vector2(durationSlider.value.x, value));
            }
        }

        /// <summary>
        /// Focus runs in a loop: slider, duration fields, tag buttons, toggle, Apply or Clear,
        /// Close, then back down to the slider. Apply takes focus by default.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = applyButton;

            durationSlider.Navigation(navigation)
                .Down(durationMinField.Or(durationMaxField))
                .Up(closeButton);
            durationMinField.Navigation(navigation)
                .Up(durationSlider)
                .Down(categories)
                .Right(durationMaxField);
            durationMaxField.Navigation(navigation)
                .Up(durationSlider)
                .Down(categories)
                .Left(durationMinField);

            // The query covers only the buttons inside categories when this runs, so tag buttons
            // added later get no links from this call.
            categories.Query<Button>().ForEach(x => x.Navigation(navigation)
                .Up(categories, durationMinField.Or(durationMaxField))
                .Down(categories, allPublicToggle)
                .Left(categories)
                .Right(categories)
            );

            allPublicToggle.Navigation(navigation)
                .Up(categories)
                .Down(applyButton);

            applyButton.Navigation(navigation)
                .Up(allPublicToggle)
                .Right(clearButton)
                .Down(closeButton);

            clearButton.Navigation(navigation)
                .Up(allPublicToggle)
                .Left(applyButton)
                .Down(closeButton);

            closeButton.Navigation(navigation)
                .Up(applyButton)
                .Down(durationSlider);
        }

        /// <summary>
        /// Loads a sprite from Resources named by the tag slug. A null or empty slug returns null
        /// without a lookup, and Resources.Load also returns null when no asset exists at the path.
        /// </summary>
        public static Sprite TryGetAutoIcon(string filterTag)
        {
            return !string.IsNullOrEmpty(filterTag)
                ? Resources.Load<Sprite>($"Images/Design3/Filtering/TagIcons/{filterTag}")
                : null;
        }
    }
}
