/*
 * Keeps an immutable WorkoutFilterData in step with the workout filter panel's controls: a
 * duration slider, one tag section per tag group and an all-public toggle. SetData seeds the
 * controls from the given data and setup, then turns listening on. After that, every slider, tag
 * or toggle change replaces FilterData with a new record that copies the fields left untouched.
 * The overlay screen reads FilterData when the filter is submitted.
 */
#nullable enable
using System.Collections.Generic;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using System.Linq;
using Sydenor.UI.Common.Search;
using Sydenor.UI.Common.Search.FilterPanel;
using Sydenor.Backend.Search;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.Backend.Translation;
using PeldaRia.UI;
using PeldaRia.Utils.Formatters;

namespace Sydenor.UI.Workout.Search.FilterPanel
{

public class WorkoutFilterPanelView : FilterPanelView
{
    private const string DurationSlug = "duration";

    private RangeSliderView durationSliderView;

    protected override void Initialize()
    {
        base.Initialize();
        durationSliderView = CreateSliderSection("durationSliderView", I18n.Get("SearchFilterDuration"));
    }

    public WorkoutFilterData FilterData { get; private set; }

    public void SetData(WorkoutFilterData data, WorkoutFilterSetup setup)
    {
        FilterData = data;

        durationSliderView.SetRange(setup.DurationRange);
        durationSliderView.Values = data.Duration;
        durationSliderView.Unit = UnitFormatter.FormatUnit(Unit.Minute);
        
        PopulateTagSections(setup.Tags);
        CreatePublicToggleSection(data.AllPublic);

        // This is set last so that the handlers which check it ignore change events raised while
        // the controls above are seeded.
        listeningEnabled = true;
    }

    protected override void OnResetButton()
    {
        base.OnResetButton();
        durationSliderView.SetValuesToDefault();
    }

    private void CreateSection(SearchTagGroup group)
    {
        var section = AddSection(group.Name + "_section", group.Name);

        var tagListView = UIRect.Create<WorkoutTagListView>("tagListView");
        tagListView.ShowTitle = false;
        // Buttons start selected when their slug is already in FilterData.SelectedTags.
        tagListView.SetGroup(group, FilterData.SelectedTags.ToList());
        tagListView.SelectionChanged = OnTagsChanged;
        tagListView.NeedsNavigationUpdate = section.NeedsNavigationUpdate;
        
        section.AddItem(tagListView);

        tagLists.Add(tagListView);
    }

    private void PopulateTagSections(IEnumerable<SearchTagGroup> groups)
    {
        foreach (var group in groups)
            if (!group.Slug.Equals(DurationSlug))
                CreateSection(group);
        NeedsLayoutChildren = true;
    }

    private void CreatePublicToggleSection(bool allPublic)
    {
        var section = AddSection("extra_section", "", null);

        var toggleItem = UIRect.Create<FilterPanelToggleSectionView>();
        toggleItem.SetText(I18n.Get("SearchWorkoutsAllPublicToggle"));
        toggleItem.IsOn = allPublic;
        toggleItem.OnValueChanged += () =>
        {
            // This handler does not check listeningEnabled. It is attached after IsOn is set, so
            // seeding cannot trigger it.
            FilterData = new WorkoutFilterData(FilterData.Duration.Item1, FilterData.Duration.Item2,
                FilterData.SearchedText, FilterData.SelectedTags, toggleItem.IsOn);
        };
        section.AddItem(toggleItem);
    }
    
    protected override void OnSlidersChanged(float? min, float? max)
    {
        if (!listeningEnabled)
            return;
        
        // Slider values are converted to the data's duration bounds before the new record is
        // built.
        var (durationMin, durationMax) = FilterDataConvertor.ConvertDurationToData(new(min, max));
        FilterData = new WorkoutFilterData(
            durationMin,
            durationMax,
            FilterData.SearchedText,
            FilterData.SelectedTags,
            FilterData.AllPublic);
    }

    protected override void OnTagsChanged(FilterButtonExtraCrossView button)
    {
        if (!listeningEnabled)
            return;
        
        // Selecting adds the tag once, because Distinct drops a repeat, and deselecting removes
        // it. For example, tags [a, b] stay [a, b] when b is selected again, and deselecting a
        // gives [b].
        var newTags = button.Selected
            ? FilterData.SelectedTags.Concat(new[] { button.FilterTag }).Distinct().ToList()
            : FilterData.SelectedTags.Except(new[] { button.FilterTag }).ToList();
        FilterData = new WorkoutFilterData(
            FilterData.Duration.Item1,
            FilterData.Duration.Item2,
            FilterData.SearchedText,
            newTags,
            FilterData.AllPublic);
    }
}

}
