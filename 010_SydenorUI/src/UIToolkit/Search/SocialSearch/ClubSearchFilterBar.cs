using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Search;
using Sydenor.Backend.Social.Search.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.SocialSearch
{
    /// <summary>
    /// Chip bar for club search; groups are built once in Populate, and ButtonStateChanged turns
    /// each toggle into a new SocialSearchFilter that is reported through FilterChanged.
    /// </summary>
    public class ClubSearchFilterBar : ISearchFilterBar
    {
        public const string RecruitingTag = "recruiting";
        public const string OpenToJoinTag = "open-to-join";
        public const string ApprovalRequiredTag = "approval-required";
        public const string CasualTag = "casual";
        public const string RacingTag = "racing";
        public const string SocialTag = "social";
        public const string RidingTimeShortTag = "riding-time-short";
        public const string RidingTimeMediumTag = "riding-time-medium";
        public const string RidingTimeLongTag = "riding-time-long";
        public const string WKgAllTag = "wkg-all";
        public const string WKgLessThan2Tag = "wkg-less-than-2";
        public const string WKgBetween2And2_5Tag = "wkg-between-2-and-2.5";
        public const string WKgBetween2_5And3_25Tag = "wkg-between-2.5-and-3.25";
        public const string WKgMoreThan3_25Tag = "wkg-more-than-3.25";
        public const string VirtualCountrySlug = "country";
        
        public UnitSystem UnitSystem { get; set; }
        public Action<ISearchFilterData> FilterChanged { get; set; }

        public VisualElement Root { get; private set; }
        
        private readonly List<VisualElement> separators = new ();
        private readonly List<SearchFilterGroup> filterButtonGroups = new ();

        private readonly Dictionary<string, string> vectorIcons = new ()
        {
            { RecruitingTag, "Images/Vector/icon-search" },
            { OpenToJoinTag, "Images/Vector/icon-unlock" },
            { ApprovalRequiredTag, "Images/Vector/icon-eye" },
            { CasualTag, "Images/Vector/icon-ride-default" },
            { RacingTag, "Images/Vector/icon-race" },
            { SocialTag, "Images/Vector/icon-crowd" },
        };

        private bool showOnlyCheckedTags;
        private ISearchFilterData filterState;
        
        public ClubSearchFilterBar(VisualElement root)
        {
            Root = root;
            root.Clear();
        }

        public void Init(IReadOnlyList<SearchTagGroup> data, ISearchFilterData filter, bool showOnlyChecked = false)
        {
            filterState = filter;
            // The flag is combined with OR, so a later call with false never turns "only checked"
            // mode back off; only the empty-bar fallback in UpdateState clears it.
            showOnlyCheckedTags |= showOnlyChecked;
            Populate(data);
            foreach (var filterButtonGroup in filterButtonGroups)
            {
                filterButtonGroup.ButtonChecked = ButtonStateChanged;
                filterButtonGroup.ButtonsRefreshed = UpdateState;
            }
            // The groups have just been rebuilt, so Root is emptied before UpdateState lays them
            // out again.
            Root.Clear();
            UpdateState();
        }
        
        public void Clear()
        {
            // Separators are taken out of the UI tree before the lists are emptied; UpdateState
            // then leaves Root empty because no groups are left.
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

        protected virtual void Populate(IReadOnlyList<SearchTagGroup> data)
        {
            // Each tuple holds the tag, its label, a test for whether the filter has the chip
            // checked, and a test that here always returns true.
            filterButtonGroups.Add(new CustomButtonsFilterGroup(new []
            {
                (RecruitingTag, 
                    I18n.Get("SocialSearchRecruiting"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { IsRecruiting: true },
                    (_) => true
                ),
                (OpenToJoinTag, 
                    I18n.Get("SocialClubOpen"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AccessLevel: GroupAccessLevel.Open },
                    (_) => true
                ),
                (ApprovalRequiredTag, 
                    I18n.Get("SocialClubApprovalRequired"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AccessLevel: GroupAccessLevel.Restricted },
                    (_) => true
                ),
            }));
            
            filterButtonGroups.Add(new CustomButtonsFilterGroup(new []
            {
                (CasualTag, 
                    I18n.Get("SocialGroupFocusCasual"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { FocusTypes: { } v } && v.Contains(GroupFocusType.Casual),
                    (_) => true
                ),
                (RacingTag, 
                    I18n.Get("SocialGroupFocusRacing"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { FocusTypes: { } v } && v.Contains(GroupFocusType.Racing),
                    (_) => true
                ),
                (SocialTag, 
                    I18n.Get("SocialGroupFocusSocial"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { FocusTypes: { } v } && v.Contains(GroupFocusType.Social),
                    (_) => true
                ),
            }));
            
            filterButtonGroups.Add(new CustomButtonsFilterGroup(new []
            {
                (RidingTimeShortTag, 
                    I18n.Get("SocialSearchAvgRidingTimeLessThan1h"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgRidingTimeTypes: { } v } && v.Contains(GroupAvgRidingTimeType.LessThan1Hour),
                    (_) => true
                ),
                (RidingTimeMediumTag, 
                    I18n.Get("SocialSearchAvgRidingTimeBetween1And2h"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgRidingTimeTypes: { } v } && v.Contains(GroupAvgRidingTimeType.Between1And2Hours),
                    (_) => true
                ),
                (RidingTimeLongTag, 
                    I18n.Get("SocialSearchAvgRidingTimeMoreThan2h"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgRidingTimeTypes: { } v } && v.Contains(GroupAvgRidingTimeType.MoreThan2Hours),
                    (_) => true
                ),
            }));
            
            filterButtonGroups.Add(new CustomButtonsFilterGroup(new []
            {
                (WKgAllTag, 
                    I18n.Get("SocialSearchAvgWKgAllLevels"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgWattsPerKgTypes: { } v } && v.Contains(GroupAvgWattsPerKgType.AllLevels),
                    (_) => true
                ),
                (WKgLessThan2Tag, 
                    I18n.Get("SocialSearchAvgWKgLessThan2"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgWattsPerKgTypes: { } v } && v.Contains(GroupAvgWattsPerKgType.LessThan2),
                    (_) => true
                ),
                (WKgBetween2And2_5Tag, 
                    I18n.Get("SocialSearchAvgWKgBetween2And2_5"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgWattsPerKgTypes: { } v } && v.Contains(GroupAvgWattsPerKgType.Between2And2_5),
                    (_) => true
                ),
                (WKgBetween2_5And3_25Tag, 
                    I18n.Get("SocialSearchAvgWKgBetween2_5And3_25"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgWattsPerKgTypes: { } v } && v.Contains(GroupAvgWattsPerKgType.Between2_5And3_25),
                    (_) => true
                ),
                (WKgMoreThan3_25Tag, 
                    I18n.Get("SocialSearchAvgWKgMoreThan3_25"), 
                    (ISearchFilterData f) => f is SocialSearchFilter { AvgWattsPerKgTypes: { } v } && v.Contains(GroupAvgWattsPerKgType.MoreThan3_25),
                    (_) => true
                ),
            }));
            
            filterButtonGroups.Add(new ClubCountrySearchFilterGroup());
            // One separator is made per group, in the same order, so the indexing in UpdateState
            // lines up with the groups.
            separators.AddRange(filterButtonGroups.Select(_ => CreateSeparator()));
            
            // Only the custom chip groups get icons; the country group is skipped here by OfType,
            // and tags missing from vectorIcons are simply not in the map.
            foreach (var g in filterButtonGroups.OfType<CustomButtonsFilterGroup>())
                g.SetIcons(vectorIcons);
        }

        private void UpdateState()
        {
            // Root is rebuilt from scratch on every pass, so the order of chips and separators
            // always follows the order of filterButtonGroups.
            Root.Clear();
            
            var separatorsCount = 0;
            // All separators start hidden and are shown again only for groups that end up with
            // visible chips.
            separators.ForEach(x => x.SetDisplay(false));
            filterButtonGroups.ForEach(x => x.UpdateButtons(filterState, showOnlyCheckedTags));

            VisualElement separatorToDisplayState = null;
            var buttonsCount = 0;
            foreach (var group in filterButtonGroups)
            {
                // Every chip is added back to Root, including hidden ones, so a chip keeps its
                // place when its display state changes later.
                foreach (var b in group.Buttons)
                    Root.Add(b.Root);
                
                var visibleButtons = group.Buttons.Count(x => x.GetDisplay());
                if (visibleButtons != 0)
                {
                    buttonsCount += visibleButtons;
                    // Separators are handed out in order only to groups with visible chips, so the
                    // index never runs past the list: one separator exists per group and at most
                    // one is taken per group.
                    separatorToDisplayState = separators[separatorsCount++];
                    separatorToDisplayState.SetDisplay(visibleButtons > 0);
                    Root.Add(separatorToDisplayState);
                }
            }

            // When "only checked" mode would leave the bar empty, fall back to showing every chip
            // and redraw once; the second pass has the flag cleared, so the recursion stops there.
            if (buttonsCount == 0 && showOnlyCheckedTags)
            {
                showOnlyCheckedTags = false;
                UpdateState();
                return;
            }
            
            // The last separator placed would trail after the final group, so it is hidden again;
            // when no group had visible chips this is null and nothing happens.
            separatorToDisplayState?.SetDisplay(false);
        }

        public void UpdateFilter(ISearchFilterData filter, bool showOnlyChecked = false)
        {
            // Filters of any other type are ignored, so the cast to SocialSearchFilter in the
            // slug-based UpdateFilter always holds.
            if (filter is not SocialSearchFilter)
                return;
            
            filterState = filter;
            // Same sticky OR as in Init: passing false keeps an already active "only checked"
            // mode.
            showOnlyCheckedTags |= showOnlyChecked;
            UpdateState();
        }
        
        protected ISearchFilterData UpdateFilter(string slug, bool buttonSelected)
        {
            // Filter values are never changed in place; each branch returns a new filter built by
            // a With call, and unknown slugs return the filter as it is.
            var filter = (SocialSearchFilter)filterState;
            
            if (slug == RecruitingTag)
                return filter.WithIsRecruiting(buttonSelected);
            
            // Open and approval-required both write the single AccessLevel value, so turning one
            // on replaces the other, and turning either off clears the access level.
            if (slug == OpenToJoinTag)
                return filter.WithAccessLevel(buttonSelected ? GroupAccessLevel.Open : (GroupAccessLevel?)null);
            
            if (slug == ApprovalRequiredTag)
                return filter.WithAccessLevel(buttonSelected ? GroupAccessLevel.Restricted : (GroupAccessLevel?)null);
            
            if (slug == CasualTag)
                return filter.WithFocus(filter.GetFilterListValue(filter.FocusTypes?.ToList(), GroupFocusType.Casual, buttonSelected));

            if (slug == RacingTag)
                return filter.WithFocus(filter.GetFilterListValue(filter.FocusTypes?.ToList(), GroupFocusType.Racing, buttonSelected));
            
            if (slug == SocialTag)
                return filter.WithFocus(filter.GetFilterListValue(filter.FocusTypes?.ToList(), GroupFocusType.Social, buttonSelected));
            
            if (slug == RidingTimeShortTag)
                return filter.WithAvgRidingTime(filter.GetFilterListValue(filter.AvgRidingTimeTypes?.ToList(), GroupAvgRidingTimeType.LessThan1Hour, buttonSelected));
            
            if (slug == RidingTimeMediumTag)
                return filter.WithAvgRidingTime(filter.GetFilterListValue(filter.AvgRidingTimeTypes?.ToList(), GroupAvgRidingTimeType.Between1And2Hours, buttonSelected));
            
            if (slug == RidingTimeLongTag)
                return filter.WithAvgRidingTime(filter.GetFilterListValue(filter.AvgRidingTimeTypes?.ToList(), GroupAvgRidingTimeType.MoreThan2Hours, buttonSelected));
            
            if (slug == WKgAllTag)
                return filter.WithAvgWattsPerKg(filter.GetFilterListValue(filter.AvgWattsPerKgTypes?.ToList(), GroupAvgWattsPerKgType.AllLevels, buttonSelected));
            
            if (slug == WKgLessThan2Tag)
                return filter.WithAvgWattsPerKg(filter.GetFilterListValue(filter.AvgWattsPerKgTypes?.ToList(), GroupAvgWattsPerKgType.LessThan2, buttonSelected));
            
            if (slug == WKgBetween2And2_5Tag)
                return filter.WithAvgWattsPerKg(filter.GetFilterListValue(filter.AvgWattsPerKgTypes?.ToList(), GroupAvgWattsPerKgType.Between2And2_5, buttonSelected));
            
            if (slug == WKgBetween2_5And3_25Tag)
                return filter.WithAvgWattsPerKg(filter.GetFilterListValue(filter.AvgWattsPerKgTypes?.ToList(), GroupAvgWattsPerKgType.Between2_5And3_25, buttonSelected));
            
            if (slug == WKgMoreThan3_25Tag)
                return filter.WithAvgWattsPerKg(filter.GetFilterListValue(filter.AvgWattsPerKgTypes?.ToList(), GroupAvgWattsPerKgType.MoreThan3_25, buttonSelected));
            
            if (slug == VirtualCountrySlug)
                return filter.WithCountry(buttonSelected ? filter.Country : default);

            return filter;
        }

        private void ButtonStateChanged(string slug, bool buttonSelected)
        {
            // The new filter is stored and drawn before listeners hear about it, so a handler that
            // reads this bar sees the updated chips.
            filterState = UpdateFilter(slug, buttonSelected);
            UpdateState(); 
            FilterChanged?.Invoke(filterState);
        }

        public void NestedNavigation(
            INavigationSetup navigation,
            UitkNavigation.NavTarget up = default,
            UitkNavigation.NavTarget down = default,
            UitkNavigation.NavTarget left = default,
            UitkNavigation.NavTarget right = default)
        {
            // Navigation is wired for every possible chip, not only the visible ones, so a chip
            // that is shown later already has its links set.
            var possibleButtons = filterButtonGroups
                .SelectMany(x => x.PossibleButtons)
                .Select(x => x.ButtonElement)
                .ToList();

            foreach (var button in possibleButtons)
            {
                button
                    .Navigation(navigation)
                    .Left(Root, left)
                    .Right(Root, right)
                    .Down(down)
                    .Up(up);
            }
        }
    }
}
