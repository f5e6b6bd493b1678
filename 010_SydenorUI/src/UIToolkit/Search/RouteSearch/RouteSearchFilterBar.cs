/*
 * Builds and maintains a bar of route-search filter buttons inside a UI Toolkit root element. Init
 * stores the current filter, creates a fixed set of filter groups followed by one group per tag
 * group passed in, wires each group's callbacks and renders. When a button is toggled,
 * ButtonStateChanged maps its slug to a new RouteFilterData, redraws and raises FilterChanged.
 * UpdateState rebuilds the root on each change, adding every group's buttons and one separator
 * after each group with visible buttons, then hiding the final separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;
using static Sydenor.UI.UIToolkit.Common.Elements.Utils.VisualElementExtensions;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    public class RouteSearchFilterBar: ISearchFilterBar
    {
        private const string CommunityRoutesTag = "community-routes";
        private const string NonArRoutesTag = "non-ar-routes";
        private const string ExcludeRiddenRoutesTag = "exclude-ridden-routes";

        /// <summary>
        /// Slugs with this prefix mark range buttons rather than tags; in UpdateFilter, toggling
        /// one resets that range to null bounds.
        /// </summary>
        private const string VirtualSlugPrefix = "virtual-";
    
        public const string VirtualTagDistanceRange = VirtualSlugPrefix + "tag-distance-range";
        public const string VirtualTagAscendRange = VirtualSlugPrefix + "tag-ascend-range";
        public const string VirtualTagAvgGradeRange = VirtualSlugPrefix + "tag-avg-grade-range";
        public const string VirtualTagMaxGradeRange = VirtualSlugPrefix + "tag-max-grade-range";

        public const string CountriesSlug = "countries";
        /// <summary>
        /// Country and author buttons carry an id after these prefixes, for example "country-" plus
        /// a two-letter code, which UpdateFilter strips off with Substring.
        /// </summary>
        public const string VirtualCountrySlug = "country-";
        
        public const string AuthorsSlug = "authors";
        public const string VirtualAuthorSlug = "author-";
        public const string VirtualAuthorMeSlug = "me-author"; 
        public const string VirtualAuthorFriendsSlug = "friends-author"; 

        public UnitSystem UnitSystem { get; set; }
        public VisualElement Root { get; private set; }
        public Action<ISearchFilterData> FilterChanged { get; set; }

        private readonly List<SearchFilterGroup> filterButtonGroups = new List<SearchFilterGroup>();

        private ISearchFilterData filterState;
        private readonly List<VisualElement> separators = new List<VisualElement>();

        /// <summary>
        /// Init and UpdateFilter can only turn this on through |=; only UpdateState turns it off,
        /// when no visible button would remain.
        /// </summary>
        private bool showOnlyCheckedTags;

        public RouteSearchFilterBar(VisualElement root)
        {
            Root = root;
            // Falls back to the default UnitSystem when there is no profile manager or user; the
            // value is read once here and handed to the distance and elevation groups in Populate.
            UnitSystem = IoC.Get<IUserProfileManager>()?.GetUser()?.UnitSystem ?? default;
            root.Clear();
        }

        public void Init(IReadOnlyList<SearchTagGroup> data, ISearchFilterData filter, bool showOnlyChecked = false)
        {
            filterState = filter;
            showOnlyCheckedTags |= showOnlyChecked;
            separators.Clear();
            filterButtonGroups.Clear();
            Populate(data);

            // The callbacks are set after Populate, so every group that Populate just added gets
            // wired.
            foreach (var b in filterButtonGroups)
            {
                b.ButtonChecked = ButtonStateChanged;
                b.ButtonsRefreshed = UpdateState;
            }
            
            Root.Clear();
            UpdateState();
        }

        public void UpdateFilter(ISearchFilterData filter, bool showOnlyChecked = false)
        {
            // Filters of any other type are ignored, so a state set here never makes the
            // RouteFilterData cast in UpdateFilter(string, bool) fail.
            if (filter is not RouteFilterData)
            {
                return;
            }
            
            filterState = filter;
            showOnlyCheckedTags |= showOnlyChecked;
            UpdateState();
        }

        public void Clear()
        {
            // Separators are detached and dropped along with the groups, so the UpdateState call
            // that follows renders an empty root until Init repopulates.
            separators.ForEach(x => x.RemoveFromHierarchy());
            separators.Clear();
            filterButtonGroups.Clear();
            UpdateState();
        }

        private VisualElement CreateSeparator()
        {
            var separator = new VisualElement() {name = "separator"};
            separator.AddToClassList("filter-separator");
            return separator;
        }

        /// <summary>
        /// The order of Add calls is the display order: enhanced tag, the four range groups,
        /// authors, the three single toggles, countries, then the caller's groups. One separator is
        /// made per group, so UpdateState never runs out of separators even when every group shows
        /// buttons.
        /// </summary>
        protected void Populate(IReadOnlyList<SearchTagGroup> data)
        {
            var enhancedButtonGroup = new SearchFilterGroup(EnhancedRoutesTag.AsGroup(), true);
            enhancedButtonGroup.PossibleButtons.ForEach(x => x.SetNewTag(true));
            filterButtonGroups.Add(enhancedButtonGroup);
            filterButtonGroups.Add(new DistanceSearchFilterGroup(UnitSystem));
            filterButtonGroups.Add(new ElevationSearchFilterGroup(UnitSystem));
            filterButtonGroups.Add(new AvgGradeSearchFilterGroup());
            filterButtonGroups.Add(new MaxGradeSearchFilterGroup());
            
            filterButtonGroups.Add(new AuthorSearchFilterGroup());
            
            filterButtonGroups.Add(new SingleButtonFilterGroup(CommunityRoutesTag, I18n.Get("CommunityRoutesIncluded"),
                filter => filter is RouteFilterData routeFilter && routeFilter.IncludeCommunityRoutes));
            filterButtonGroups.Add(new SingleButtonFilterGroup(NonArRoutesTag, I18n.Get("VideoOnlyRoutesIncluded"),
                filter => filter is RouteFilterData routeFilter && routeFilter.IncludeNonArRoutes));
            filterButtonGroups.Add(new SingleButtonFilterGroup(ExcludeRiddenRoutesTag, I18n.Get("RiddenRoutesExcluded"),
                filter => filter is RouteFilterData routeFilter && routeFilter.ExcludeRiddenRoutes));
            
            filterButtonGroups.Add(new CountrySearchFilterGroup());
            
            data.ForEach(x => filterButtonGroups.Add(new SearchFilterGroup(x, true)));

            separators.AddRange(filterButtonGroups.Select(x => CreateSeparator()));
        }

        private void UpdateState()
        {
            Root.Clear();
            var sepIndex = 0;
            separators.ForEach(x => x.SetDisplay(false));
            // Every group refreshes its buttons from filterState first, so the visibility counts
            // below reflect the current filter.
            filterButtonGroups.ForEach(x => x.UpdateButtons(filterState, showOnlyCheckedTags));

            VisualElement sep = null;
            var count = 0;
            foreach (var filterGroup in filterButtonGroups)
            {
                foreach (var button in filterGroup.Buttons)
                {
                    Root.Add(button.Root);
                }

                // A group with no visible buttons still has its buttons added but gets no
                // separator and doesn't advance sepIndex; with groups A (2 visible), B (0), C (1),
                // separators 0 and 1 follow A and C.
                var cnt = filterGroup.Buttons.Count(x => x.GetDisplay());
                if (cnt == 0)
                {
                    continue;
                }

                count += cnt;
                sep = separators[sepIndex++];
                sep.SetDisplay(cnt > 0);
                Root.Add(sep);
            }

            // If showing only checked tags leaves nothing visible, the flag is cleared and the bar
            // redraws once with all buttons; the recursion ends because the flag is now false.
            if (count == 0 && showOnlyCheckedTags)
            {
                showOnlyCheckedTags = false;
                UpdateState();
                return;
            }

            // Hides the separator after the last group that showed buttons, so the bar doesn't end
            // with a divider.
            sep?.SetDisplay(false);
        }

        /// <summary>
        /// Requires filterState to be a RouteFilterData, otherwise the cast throws. Range, country
        /// and author-id slugs ignore buttonSelected and always remove their value; the three
        /// toggles and the me/friends author slugs pass buttonSelected through; any other slug is
        /// added to or removed from SelectedTags. Exact slugs are tested before the author prefix,
        /// though "me-author" and "friends-author" wouldn't match "author-" anyway.
        /// </summary>
        private ISearchFilterData UpdateFilter(string slug, bool buttonSelected)
        {
            var sss = (RouteFilterData) filterState;
            if (slug == VirtualTagDistanceRange)
            {
                return sss.WithDistance(null, null);
            }
        
            if (slug == VirtualTagAscendRange)
            {
                return sss.WithAscended(null, null);
            }
            
            if (slug == VirtualTagAvgGradeRange)
            {
                return sss.WithAvgSlope(null, null);
            }
        
            if (slug == VirtualTagMaxGradeRange)
            {
                return sss.WithMaxSlope(null, null);
            }
        
            if (slug.StartsWith(VirtualCountrySlug))
            {
                var twoLetterCode = slug.Substring(VirtualCountrySlug.Length);
                var country = CountryIso3166.Countries.FirstOrDefault(x => x.TwoLetterCode == twoLetterCode);
                // Removes every country with this two-letter code, returning a new list rather
                // than changing the existing one.
                var newCountries = sss.Countries.Where(x => x.TwoLetterCode != twoLetterCode).ToList();
                return sss.With(authors: null, countries: newCountries);
            }
        
            if (slug == CommunityRoutesTag)
            {
                return sss.With(includeCommunityRoutes: buttonSelected);
            }
        
            if (slug == NonArRoutesTag)
            {
                return sss.With(includeNonArRoutes: buttonSelected);
            }
            
            if (slug == ExcludeRiddenRoutesTag)
            {
                return sss.With(excludeRiddenRoutes: buttonSelected);
            }
            
            if (slug == VirtualAuthorFriendsSlug)
            {
                return sss.With(createdByFriends: buttonSelected);
            }
        
            if (slug == VirtualAuthorMeSlug)
            {
                return sss.With(createdByMe: buttonSelected);
            }
        
            if (slug.StartsWith(VirtualAuthorSlug))
            {
                var uid = slug.Substring(VirtualAuthorSlug.Length);
                // Removes every entry equal to uid, so repeated entries go as well.
                var newAuthors = sss.Authors.Where(x => x != uid).ToList();
                return sss.With(authors: newAuthors);
            }
        
            // Example: with SelectedTags ["hills"], selecting "coastal" gives ["hills",
            // "coastal"], and then deselecting "hills" gives ["coastal"].
            if (buttonSelected)
            {
                var newTags = sss.SelectedTags.Append(slug).ToList();
                return sss.With(tags: newTags);
            }
            else
            {
                var newTags = sss.SelectedTags.Where(x => x != slug).ToList();
                return sss.With(tags: newTags);
            }

        }

        /// <summary>
        /// filterState is replaced before redrawing so the buttons reflect the new state, and
        /// FilterChanged is raised last with that same object.
        /// </summary>
        private void ButtonStateChanged(string slug, bool buttonSelected)
        {
            filterState = UpdateFilter(slug, buttonSelected);
            UpdateState();
            FilterChanged?.Invoke(filterState);
        }
        
        /// <summary>
        /// Sets navigation on the ButtonElement of every possible button in all groups, whether or
        /// not it is currently shown; left and right go through Root with the given targets, while
        /// up and down use the targets directly.
        /// </summary>
        public void NestedNavigation(INavigationSetup navigation,
            UitkNavigation.NavTarget up = default, UitkNavigation.NavTarget down = default,
            UitkNavigation.NavTarget left = default, UitkNavigation.NavTarget right = default)
        {
            foreach (var item in filterButtonGroups.SelectMany(x => x.PossibleButtons).Select(x => x.ButtonElement)
                         .ToList())
            {
                item.Navigation(navigation)
                    .Left(Root, left)
                    .Right(Root, right)
                    .Down(down)
                    .Up(up);
            }
        }
    }
}
