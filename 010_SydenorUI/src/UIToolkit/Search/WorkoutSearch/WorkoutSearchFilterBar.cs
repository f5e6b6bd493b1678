/*
 * Builds the workout search filter bar from button groups and keeps the current filter value in
 * step with the buttons. Init stores the filter, creates a non-official-workouts toggle, a
 * duration group and one group per tag group, wires each group's callbacks and renders. A button
 * change goes through ButtonStateChanged, which derives a new WorkoutFilterData, re-renders and
 * raises FilterChanged. UpdateState re-adds every button to Root and places a separator after each
 * group that has visible buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using PeldaRia.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.WorkoutSearch
{
    public class WorkoutSearchFilterBar : ISearchFilterBar
    {
        private const string NonOfficialWorkoutsTag= "non-official-workouts";
        /// <summary>
        /// Slugs with this prefix are handled here as duration ranges and never reach the selected
        /// tag list.
        /// </summary>
        private const string VirtualSlugPrefix = "virtual-";
        public const  string VirtualSlugShort = VirtualSlugPrefix + "short";
        public const  string VirtualSlugMedium = VirtualSlugPrefix + "medium";
        public const  string VirtualSlugLong = VirtualSlugPrefix + "long";
        public const  string VirtualSlugDuration = VirtualSlugPrefix + "duration";


        /// <summary>
        /// Bounds for the duration buttons: short is up to 30, medium is 30 to 60 and long is from
        /// 60, with null meaning no bound.
        /// </summary>
        public const int DurationThresholdShort = 30;
        public const int DurationThresholdLong = 60;



        private readonly List<SearchFilterGroup> filterButtonGroups = new();

        private readonly List<VisualElement> separators = new();

        /// <summary>
        /// Current filter; replaced with a new object on each change rather than edited.
        /// </summary>
        private ISearchFilterData filterState;    
        /// <summary>
        /// Combined with OR in Init and UpdateFilter, so once true it stays true until UpdateState
        /// finds nothing to show and turns it off.
        /// </summary>
        private bool showOnlyCheckedTags;

        public VisualElement Root { get; private set; }
        public Action<ISearchFilterData> FilterChanged { get; set; }

        public WorkoutSearchFilterBar(VisualElement root)
        {
            Root = root;

            root.Clear();
        }

        public void Init(IReadOnlyList<SearchTagGroup> data, ISearchFilterData filter, bool showOnlyChecked = false)
        {
            filterState = filter;
            showOnlyCheckedTags |= showOnlyChecked;
        
            separators.Clear();
            filterButtonGroups.Clear();
            // Populate adds one separator per group, so both lists have the same length and
            // UpdateState can index separators by visible group.
            Populate(data);

            foreach (SearchFilterGroup b in filterButtonGroups)
            {
                // Each group reports clicks here and asks for a re-render when its buttons
                // refresh.
                b.ButtonChecked = ButtonStateChanged;
                b.ButtonsRefreshed = UpdateState;
            }

            Root.Clear();

            UpdateState();

        }
   
        public void UpdateFilter(ISearchFilterData filter, bool showOnlyChecked = false)
        {
            // Filters of other types are ignored, and the state stays unchanged.
            if (filter is not WorkoutFilterData) return;

            filterState = filter;
            showOnlyCheckedTags |= showOnlyChecked;
        
            UpdateState();
        }

        public void Clear()
        {
            // Separators are detached before the lists are cleared; UpdateState then renders an
            // empty bar.
            separators.ForEach(x => x.RemoveFromHierarchy());
            separators.Clear();
            filterButtonGroups.Clear();
            UpdateState();
        }
    
    
        private VisualElement CreateSeparator()
        {
            VisualElement element = new VisualElement { name = "separator" };
            element.AddToClassList("filter-separator");
            return element;
        }
    

        protected virtual void Populate(IReadOnlyList<SearchTagGroup> data)
        {
            filterButtonGroups.Add(new SingleButtonFilterGroup(NonOfficialWorkoutsTag, I18n.Get("NonOfficialWorkoutsIncluded"), filter => filter.IsExtended));
            filterButtonGroups.Add(new DurationSearchFilterGroup());
            data.ForEach(x => filterButtonGroups.Add(new SearchFilterGroup(x)));

            separators.AddRange(filterButtonGroups.Select(x => CreateSeparator()));
        }

        private void UpdateState()
        {
            Root.Clear();
            var filterGroupIndex = 0;
            
            // All separators start hidden; only those placed after a visible group are shown
            // again.
            separators.ForEach(x => x.SetDisplay(false));
            filterButtonGroups.ForEach(x => x.UpdateButtons(filterState, showOnlyCheckedTags));

            var lastSeparator = (VisualElement)null;
            var totalDisplayCount = 0;
            foreach (var filterGroup in filterButtonGroups)
            {

                foreach (var filterButton in filterGroup.Buttons)
                {
                    // Every button is added, visible or not; visibility comes from the group's
                    // UpdateButtons.
                    Root.Add(filterButton.Root);
                }
                var displayCount = filterGroup.Buttons.Count(x => x.GetDisplay());
            
                if (displayCount != 0)
                {
                    
                    totalDisplayCount += displayCount;
                    // Separators are used in order for visible groups only. For example, with
                    // group A hidden and groups B and C visible, B gets separators[0] and C gets
                    // separators[1].
                    lastSeparator = separators[filterGroupIndex++];
                    lastSeparator.SetDisplay(displayCount > 0);
                    Root.Add(lastSeparator);
                    
                }
            }
            
            
            // If showing only checked tags leaves nothing visible, the flag is dropped and the bar
            // is drawn once more with all tags; the second pass cannot recurse again because the
            // flag is now false.
            if (totalDisplayCount == 0 && showOnlyCheckedTags)
            {
                showOnlyCheckedTags = false;
                UpdateState();
                return;
            }
            // Hides the separator after the last visible group so the bar does not end with one.
            lastSeparator?.SetDisplay(false);
        
        }

        protected ISearchFilterData UpdateFilter(string slug, bool buttonSelected)
        {
            // The cast assumes the stored filter is a WorkoutFilterData.
            var filter = (WorkoutFilterData)filterState;

            if (slug.StartsWith(VirtualSlugPrefix))
            {
                // The duration slug, or unchecking any duration option, clears both bounds. For
                // example, checking medium gives 30 to 60, and unchecking it gives no bounds.
                if (slug == VirtualSlugDuration || !buttonSelected)
                {
                    return new WorkoutFilterData(null, null,filter.SearchedText, filter.SelectedTags, filter.AllPublic);
                }
                if (slug ==VirtualSlugShort)
                {
                    return new WorkoutFilterData(null,DurationThresholdShort,filter.SearchedText, filter.SelectedTags, filter.AllPublic);
                } 
                
                if (slug ==VirtualSlugMedium)
                {
                    return new WorkoutFilterData(DurationThresholdShort,DurationThresholdLong,filter.SearchedText, filter.SelectedTags, filter.AllPublic);
                } 

                if (slug ==VirtualSlugLong)
                {
                    return new WorkoutFilterData(DurationThresholdLong, null,filter.SearchedText, filter.SelectedTags, filter.AllPublic);
                }
                
                throw new ArgumentException("Unknown virtual tag");
            }        

            // The non-official toggle sets the last argument, AllPublic, to the button's state and
            // keeps everything else.
            if (slug == NonOfficialWorkoutsTag)
            {
                return new WorkoutFilterData(filter.Duration.Item1, filter.Duration.Item2, filter.SearchedText, filter.SelectedTags, buttonSelected);
            }       

            // Copies the tag list into a new list. For example, with [a], selecting b gives [a,
            // b], and deselecting a gives [b].
            var selectedSlugs = filter.SelectedTags.ToList();
            if (buttonSelected)
                selectedSlugs.Add(slug);
            else
                selectedSlugs.Remove(slug);

            return new WorkoutFilterData(filter.Duration.Item1, filter.Duration.Item2,filter.SearchedText, selectedSlugs, filter.AllPublic);
        }


        private void ButtonStateChanged(string slug, bool buttonSelected)
        {
            // The state is updated before re-rendering, and listeners get the same object that the
            // bar now shows.
            filterState = UpdateFilter(slug, buttonSelected);
            UpdateState();
            FilterChanged?.Invoke(filterState);
        }

        public void NestedNavigation(INavigationSetup navigation,
            UitkNavigation.NavTarget up = default,
            UitkNavigation.NavTarget down = default, UitkNavigation.NavTarget left = default,
            UitkNavigation.NavTarget right = default)
        {
            // Links every button listed in the groups' PossibleButtons, not only the displayed
            // ones.
            var lastButtons = filterButtonGroups.SelectMany(x => x.PossibleButtons).Select(x => x.ButtonElement).ToList();
            foreach (var button in lastButtons)
            {
                // Left and right first name Root, then the outer targets; up and down go straight
                // to the outer targets.
                button.Navigation(navigation).Left(Root, left).Right(Root, right).Down(down).Up(up);
            }
        }
    }
}
