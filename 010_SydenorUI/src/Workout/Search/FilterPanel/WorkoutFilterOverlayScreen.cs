/*
 * Hosts the workout filter panel in an overlay. When the base screen raises FilterSubmitted, the
 * panel's current filter data is passed to OnFilterChanged, if that is set. SetFilterData seeds
 * the panel beforehand.
 */
#nullable enable
using System;
using Sydenor.UI.Common.Search.FilterPanel;
using Sydenor.Backend.Workout.Search.Model;

namespace Sydenor.UI.Workout.Search.FilterPanel
{

public class WorkoutFilterOverlayScreen : FilterOverlayScreen<WorkoutFilterPanelView>
{
    public Action<WorkoutFilterData>? OnFilterChanged;

    public void SetFilterData(WorkoutFilterData data, WorkoutFilterSetup setup)
    {
        filtersPanelView.SetData(data, setup);
    }

    protected override void Initialize()
    {
        base.Initialize();
        FilterSubmitted += () => OnFilterChanged?.Invoke(filtersPanelView.FilterData);
    }
}

}
