/*
 * A tag list for one search tag group. Each tag becomes a button labelled with its name and keyed
 * by its slug, and it starts selected when the given list contains that slug.
 */
#nullable enable
using Sydenor.UI.Common.Search.FilterPanel;
using System.Collections.Generic;
using Sydenor.Backend.Search;
using PeldaRia.Utils;

namespace Sydenor.UI.Workout.Search.FilterPanel
{

public class WorkoutTagListView : TagListView
{
    public void SetGroup(SearchTagGroup group, List<string> selectedTags)
    {
        group.Tags.ForEach(t => AddButton(t, selectedTags.Contains(t.Slug)));
    }

    private void AddButton(SearchTag tagData, bool selected)
    {
        AddButton(tagData.Name, tagData.Slug, selected, null);
    }
}

}
