/*
 * Builds a filter bar for event search from button groups, keeps the current event filter, and
 * turns button toggles into new filter values. `Init` stores the filter and calls `Populate` to
 * build the groups and separators. It then hooks each group's callbacks and draws the bar with
 * `UpdateState`. A toggle flows through `ButtonStateChanged` into `UpdateFilter(slug, selected)`,
 * which returns an updated copy via the filter's `With` methods. The bar is then redrawn and
 * `FilterChanged` is raised. `UpdateState` re-adds every button on each call, places a separator
 * after each group that shows a button, and hides the last one. In show-only-checked mode with
 * nothing deselectable visible, it drops that mode and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using UnityEngine.UIElements;


namespace Sydenor.UI.UIToolkit.Search.EventSearch
{

    public class EventSearchFilterBar : ISearchFilterBar
    {
        private const string UpcomingTag = "upcoming";
        private const string TomorrowTag = "tomorrow";
        private const string OfficialTag = "official";
        private const string JoinedTag = "joined";
        private const string SmartTrainersTag = "smart-trainers";
        private const string NonDraftingTag = "non-drafting";
        private const string RaceTag = "race";
        private const string GroupRideTag = "group-ride";
        private const string VirtualSlugPrefix = "virtual-";

        public const string VirtualTagDateTimeRange = "virtual-tag-date-time-range";
        
        public const string AuthorsSlug = "authors";
        public const string VirtualAuthorSlug = "author-";
        public const string VirtualAuthorMeSlug = "me-author";
        public const string VirtualAuthorFriendsSlug = "friends-author";

        public VisualElement Root { get; private set; }

        public Action<Backend.Search.ISearchFilterData> FilterChanged { get; set; }
        
        
        /// <summary>
        /// Icons keyed by slug; Upcoming and Tomorrow have no entry, so those buttons get no icon.
        /// </summary>
        private readonly Dictionary<string, string> vectorIcons = new()
        {
            { OfficialTag, "Images/Vector/icon-sydenor-color" },
            { JoinedTag, "Images/Vector/icon-yes-bold" },
            { SmartTrainersTag, "Images/Vector/icon-smart-trainer" },
            { NonDraftingTag, "Images/Vector/icon-no-drafting" },
            { RaceTag, "Images/Vector/icon-race" },
            { GroupRideTag, "Images/Vector/icon-crowd" }
        };
        
        /// <summary>
        /// Groups in display order; `UpdateState` walks them in this order to lay out buttons and
        /// separators.
        /// </summary>
        private readonly List<SearchFilterGroup> filterButtonGroups = new();
        private Backend.Search.ISearchFilterData filterState;
        /// <summary>
        /// One separator per group, handed out in order to the groups that end up visible, not
        /// bound to a particular group.
        /// </summary>
        private readonly List<VisualElement> separators = new();
        /// <summary>
        /// Sticky: `Init` and `UpdateFilter` can only set it, and only `UpdateState` turns it back
        /// off.
        /// </summary>
        private bool showOnlyCheckedTags = false;

        public EventSearchFilterBar(VisualElement root)
        {
            Root = root;
            root.Clear();
        }

        public void Init(IReadOnlyList<Backend.Search.SearchTagGroup> data, Backend.Search.ISearchFilterData filter, bool showOnlyChecked = false)
        {
            filterState = filter;
            // OR-assignment means passing false never clears a mode that an earlier call turned
            // on.
            showOnlyCheckedTags |= showOnlyChecked;
            separators.Clear();
            filterButtonGroups.Clear();
            Populate(data);
            foreach (var g in filterButtonGroups)
            {
                // Group callbacks are wired after `Populate`, so any override of `Populate` only
                // needs to add groups.
                g.ButtonChecked = ButtonStateChanged;
                g.ButtonsRefreshed = UpdateState;
            }
            Root.Clear();
            UpdateState();
        }

        public void UpdateFilter(Backend.Search.ISearchFilterData filter, bool showOnlyChecked = false)
        {
            // Non-event filters are ignored and the previous state stays in place, because
            // `UpdateFilter(slug, ...)` casts `filterState` to `EventFilterData`.
            if (filter is not EventFilterData) return;
            filterState = filter;
            showOnlyCheckedTags |= showOnlyChecked;
            UpdateState();
        }

        public void Clear()
        {
            // Separators are detached from the hierarchy before the list is dropped; with no
            // groups left, `UpdateState` leaves `Root` empty.
            separators.ForEach(x => x.RemoveFromHierarchy());
            separators.Clear();
            
            filterButtonGroups.Clear();
            
            UpdateState();
        }

        private VisualElement CreateSeparator()
        {
            var separator = new VisualElement { name = "separator" };
            separator.AddToClassList("filter-separator");
            return separator;
        }

        protected virtual void Populate(IReadOnlyList<Backend.Search.SearchTagGroup> data)
        {
            var primaryGroup = new CustomButtonsFilterGroup(
                (
                    slug: UpcomingTag,
                    content: I18n.Get("EventFilterUpcoming"),
                    isChecked: f => f is EventFilterData { Upcoming: true },
                    isAvailable: f => f is not EventFilterData { AffectsDate: true }),
                (
                    slug: TomorrowTag,
                    content: I18n.Get("EventFilterTomorrow"),
                    isChecked: f => f is EventFilterData { Tomorrow: true },
                    isAvailable: f => f is not EventFilterData { AffectsDate: true })
            );
            // Upcoming cannot be unchecked, so choosing Tomorrow or a date range is the only way
            // away from it.
            primaryGroup.SetNotDeselectable(UpcomingTag);
            filterButtonGroups.Add(primaryGroup);
            // Official, Smart Trainers and Non-drafting report as unavailable for any filter, so
            // Joined is the only button of the group below that can be offered.
            filterButtonGroups.Add(new DateTimeSearchFilterGroup());
            filterButtonGroups.Add(new CustomButtonsFilterGroup( 
                (
                    slug: OfficialTag,
                    content: I18n.Get("EventFilterOfficial"),
                    isChecked: f => f is EventFilterData { ExcludeNonOfficial: true },
                    isAvailable: _ => false),
                (
                    slug: JoinedTag,
                    content: I18n.Get("EventFilterJoined"),
                    isChecked: f => f is EventFilterData { ExcludeNonJoined: true },
                    isAvailable: _ => true),
                (
                    slug: SmartTrainersTag,
                    content: I18n.Get("EventFilterSmartTrainers"),
                    isChecked: f => f is EventFilterData { SmartTrainersOnly: true },
                    isAvailable: _ => false),
                (
                    slug: NonDraftingTag,
                    content: I18n.Get("EventFilterNonDrafting"),
                    isChecked: f => f is EventFilterData { NonDraftingOnly: true },
                    isAvailable: _ => false))
            );
            filterButtonGroups.Add(new CustomButtonsFilterGroup(
                (
                    slug: RaceTag,
                    content: I18n.Get("EventFilterRace"),
                    isChecked: f => f is EventFilterData { RaceOnly: true },
                    isAvailable: _ => true),
                (
                    slug: GroupRideTag,
                    content: I18n.Get("EventFilterGroupRide"),
                    isChecked: f => f is EventFilterData { GroupRideOnly: true },
                    isAvailable: _ => true))
            );
            filterButtonGroups.Add(new AuthorSearchFilterGroup());

            // Exactly one separator per group, which keeps `separators[visibleSeparatorsCount++]`
            // in `UpdateState` within range.
            separators.AddRange(
                filterButtonGroups.Select(_ => CreateSeparator())
            );

            foreach (var it in filterButtonGroups.OfType<CustomButtonsFilterGroup>())
            {
                it.SetIcons(vectorIcons);
            }
        }

        private void UpdateState()
        {
            // The layout is rebuilt from scratch on every call, so the order always matches
            // `filterButtonGroups`.
            Root.Clear();
            var visibleSeparatorsCount = 0;
            separators.ForEach(x => x.SetDisplay(false));
            // Groups refresh their button visibility first, because the counts below read
            // `GetDisplay`.
            filterButtonGroups.ForEach(x => x.UpdateButtons(filterState, showOnlyCheckedTags));
            VisualElement lastVisibleSeparator = null;
            var filterButtonsCount = 0;
            foreach (var filterGroup in filterButtonGroups)
            {
                foreach (var button in filterGroup.Buttons)
                {
                    Root.Add(button.Root);
                }

                // A group whose buttons are all hidden gets no separator.
                if (filterGroup.Buttons.Count(x => x.GetDisplay()) == 0) continue;
                // Only deselectable buttons count, so a lone checked Upcoming button does not keep
                // show-only-checked mode alive.
                filterButtonsCount += filterGroup.Buttons.Count(x => x.GetDisplay() && x.Deselectable);
                lastVisibleSeparator = separators[visibleSeparatorsCount++];
                lastVisibleSeparator.SetDisplay(true);
                Root.Add(lastVisibleSeparator);
            }

            // Nothing checked to show, so the bar falls back to showing every button. The
            // recursive call runs with the flag already false, so it cannot recurse again.
            if (filterButtonsCount == 0 && showOnlyCheckedTags)
            {
                showOnlyCheckedTags = false;
                UpdateState();
                return;
            }
            
            // The separator after the last visible group would trail the bar, so it is hidden.
            if (lastVisibleSeparator is not null) lastVisibleSeparator.SetDisplay(false);
        }

        /// <summary>
        /// Maps a toggled slug onto a new filter value. `filterState` must be an `EventFilterData`,
        /// or the cast throws. A slug it does not recognise returns the filter unchanged.
        /// </summary>
        protected Backend.Search.ISearchFilterData UpdateFilter(string slug, bool buttonSelected)
        {
            var f = (EventFilterData)filterState;
            // Toggling the date-range tag or Upcoming, either way, resets the date to the same
            // arguments: no range and the Upcoming flag alone.
            if (slug is VirtualTagDateTimeRange or UpcomingTag)
            {
                return f.WithDate(null, null, true, false);
            }
            if (slug == TomorrowTag)
            {
                // The two flags are always opposite. Checking Tomorrow passes (false, true), and
                // unchecking it passes (true, false), the same as Upcoming.
                return f.WithDate(null, null, !buttonSelected, buttonSelected);
            }
            if (slug == OfficialTag)
            {
                return f.With(excludeNonOfficial: buttonSelected);
            }
            if (slug == JoinedTag)
            {
                return f.With(excludeNonJoined: buttonSelected);
            }
            if (slug == SmartTrainersTag)
            {
                return f.With(smartTrainersOnly: buttonSelected);
            }
            if (slug == NonDraftingTag)
            {
                return f.With(nonDraftingOnly: buttonSelected);
            }
            if (slug == RaceTag)
            {
                return f.With(raceOnly: buttonSelected);
            }
            if (slug == GroupRideTag)
            {
                return f.With(groupRideOnly: buttonSelected);
            }
            // "author-" cannot match "me-author" or "friends-author", so this order is safe. For
            // slug "author-42", uid "42" is dropped from `CreatedBy` whatever `buttonSelected` is,
            // since these buttons only offer removal.
            if (slug.StartsWith(VirtualAuthorSlug))
            {
                var uid = slug[VirtualAuthorSlug.Length..];
                var list = f.CreatedBy.Where(x => x != uid).ToList();
                return f.WithAuthors(list, null, null);
            }
            if (slug.StartsWith(VirtualAuthorMeSlug))
            {
                return f.WithAuthors(null, null, buttonSelected);
            }
            if (slug.StartsWith(VirtualAuthorFriendsSlug))
            {
                return f.WithAuthors(null, buttonSelected, null);
            }
            return f;
        }

        private void ButtonStateChanged(string slug, bool buttonSelected)
        {
            // The bar is redrawn before `FilterChanged` fires, so listeners see a bar that already
            // matches the new filter.
            filterState = UpdateFilter(slug, buttonSelected);
            UpdateState();
            FilterChanged?.Invoke(filterState);
        }

        public void NestedNavigation(INavigationSetup navigation, UitkNavigation.NavTarget up = default, UitkNavigation.NavTarget down = default, UitkNavigation.NavTarget left = default, UitkNavigation.NavTarget right = default)
        {
            // `PossibleButtons` covers hidden buttons too, so navigation is set up even for
            // buttons that appear later. Left and right moves are limited to `Root`.
            foreach (var button in filterButtonGroups.SelectMany(x => x.PossibleButtons).Select(x => x.ButtonElement).ToList())
            {
                button.Navigation(navigation)
                    .Left(Root, left)
                    .Right(Root, right)
                    .Down(down)
                    .Up(up);
            }
        }
    }
}
