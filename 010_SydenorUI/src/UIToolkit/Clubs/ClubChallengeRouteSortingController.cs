/*
 * Filters and orders club challenge routes for a list view. The state is a sort key
 * ("availability" at first), a sort order (Descending at first) and a filter type. SortRoutes
 * applies the filter first, then dispatches on the sort key. Each sort returns a new list, so the
 * caller's list is never reordered. SortSet accepts only the four known keys. FilterSet accepts
 * any value, and an unknown filter throws only when SortRoutes runs. In the availability sort, the
 * Riding phase uses five groups that also look at completion, while other phases rank only by who
 * picked the route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Route;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Translation;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeRouteSortingController
    {
        public const ClubChallengeRouteFilterType DefaultFilterType = ClubChallengeRouteFilterType.AllRoutes;
        /// <summary>
        /// This is a public field, so it can be changed directly without going through SortSet.
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;
        /// <summary>
        /// The value must be one of the keys in SortingParametersList, or SortRoutes throws.
        /// </summary>
        public string SortBy { get; private set; } = "availability";
        public ClubChallengeRouteFilterType FilterType { get; private set; }
        public SortSettingsOptions SortOptions { get; private set; }

        /// <summary>
        /// A new list is built on each call. It sets the order of options in SortOptions and is the
        /// whitelist that SortSet checks against.
        /// </summary>
        private List<string> SortingParametersList()
        {
            return new List<string>
            {
                "availability",
                "distance",
                "elevation",
                "estimatedTime"
            };
        }

        /// <summary>
        /// Texts are fetched through I18n on each call, so they reflect the translations at the
        /// time the call is made.
        /// </summary>
        private IReadOnlyDictionary<string, string> SortKeyTexts()
        {
            return new Dictionary<string, string>
            {
                ["availability"] = I18n.Get("SortOrderTypeAvailability"),
                ["distance"] = I18n.Get("SortOrderTypeDistance"),
                ["elevation"] = I18n.Get("SortOrderTypeElevationSimple"),
                ["estimatedTime"] = I18n.Get("SortOrderTypeEstimatedTime"),
            };
        }

        /// <summary>
        /// Read only by GetFilterText. A filter type missing here gets an empty label.
        /// </summary>
        private IReadOnlyDictionary<ClubChallengeRouteFilterType, string> FilterTypeTexts()
        {
            return new Dictionary<ClubChallengeRouteFilterType, string>
            {
                [ClubChallengeRouteFilterType.AllRoutes] = I18n.Get("ClubChallengeRouteFilterAllRoutes"),
                [ClubChallengeRouteFilterType.MyRoutes] = I18n.Get("ClubChallengeRouteFilterMyRoutes"),
                [ClubChallengeRouteFilterType.AvailableRoutes] = I18n.Get("ClubChallengeRouteFilterAvailableRoutes"),
                [ClubChallengeRouteFilterType.PickedRoutes] = I18n.Get("ClubChallengeRouteFilterPickedRoutes"),
                [ClubChallengeRouteFilterType.FinishedRoutes] = I18n.Get("ClubChallengeRouteFilterFinishedRoutes"),
            };
        }

        public ClubChallengeRouteSortingController()
        {
            // The default key and order given here match the starting values of SortBy and
            // SortOrder.
            SortOptions = new SortSettingsOptions(
                SortingParametersList(),
                SortKeyTexts(),
                "availability",
                SortOrder.Descending);
        }

        public SortSettings CurrentSortSettings()
        {
            // Falls back to the shared default options if SortOptions is null, and pairs them with
            // the current key and order.
            return new SortSettings(
                SortOptions ?? SortSettingsOptions.DefaultClubChallengeRouteSortSettings,
                SortBy,
                SortOrder);
        }

        public List<ClubChallengeRouteViewModel> SortRoutes(List<ClubChallengeRouteViewModel> routes, string currentUserId, ClubChallengePhase phase)
        {
            // AllRoutes passes the input list through unchanged, but every sort branch ends in
            // ToList, so the result is always a new list.
            var filteredRoutes = FilterRoutes(routes, currentUserId);
            
            return SortBy switch
            {
                "availability" => SortRoutesByAvailability(filteredRoutes, currentUserId, phase),
                "distance" => SortByDistance(filteredRoutes),
                "elevation" => SortByElevation(filteredRoutes),
                "estimatedTime" => SortByEstimatedTime(filteredRoutes),
                _ => throw new ArgumentOutOfRangeException("Invalid sort key " + SortBy)
            };
        }

        /// <summary>
        /// An invalid key throws before any assignment, so the existing key and order stay as they
        /// were.
        /// </summary>
        public void SortSet(string sortBy, SortOrder sortOrder)
        {
            if (!SortingParametersList().Contains(sortBy))
                throw new ArgumentException("Invalid sort key " + sortBy, nameof(sortBy));

            SortBy = sortBy;
            SortOrder = sortOrder;
        }

        public void FilterSet(ClubChallengeRouteFilterType filterType)
        {
            FilterType = filterType;
        }

        public string GetFilterText()
        {
            if (!FilterTypeTexts().TryGetValue(FilterType, out var filterText)) 
                return string.Empty;
            
            return filterText;
        }

        /// <summary>
        /// In the Riding phase, ordering follows RidingPhaseGroup; outside Riding, only ownership
        /// counts.
        /// </summary>
        private List<ClubChallengeRouteViewModel> SortRoutesByAvailability(List<ClubChallengeRouteViewModel> routes, string currentUserId, ClubChallengePhase phase)
        {
            // There are three ranks here: mine, available and picked by others. Descending maps
            // these to 0, 1 and 2, so my routes come first. Ascending maps them to 2, 1 and 0, so
            // routes picked by others come first.
            if (phase != ClubChallengePhase.Riding)
            {
                return SortOrder == SortOrder.Ascending
                    ? routes.OrderBy(route => route.LockedByUserId == currentUserId ? 2 : string.IsNullOrEmpty(route.LockedByUserId) ? 1 : 0).ToList()
                    : routes.OrderBy(route => route.LockedByUserId == currentUserId ? 0 : string.IsNullOrEmpty(route.LockedByUserId) ? 1 : 2).ToList();
            }

            // Descending sorts the groups upward, so group 0 (mine, not complete) leads. Ascending
            // puts group 4 first. OrderBy is stable, so routes within a group keep their input
            // order.
            return SortOrder == SortOrder.Ascending
                ? routes.OrderByDescending(route => RidingPhaseGroup(route, currentUserId)).ToList()
                : routes.OrderBy(route => RidingPhaseGroup(route, currentUserId)).ToList();
        }
        
        /*-----Ordering algorithm Riding Phase------
           1. Picked by me, ride not complete
           2. Picked by me, ride complete
           3. Available
           4. Picked by other, ride not complete
           5. Picked by other, ride complete
         */ 
        private static int RidingPhaseGroup(ClubChallengeRouteViewModel route, string currentUserId)
        {
            // For example, a route locked by another user with Completion set to Completed fails
            // the first three checks and returns 4.
            var route_pickedByUser = route.LockedByUserId == currentUserId;
            var route_isAvailable = string.IsNullOrEmpty(route.LockedByUserId);
            var route_complete = route.Completion == RouteCompletion.Completed;
            
            if (route_pickedByUser && !route_complete) 
                return 0;
            
            if (route_pickedByUser && route_complete) 
                return 1;
            
            if (route_isAvailable) 
                return 2;
            
            // This is reached only for routes locked by a different user, because mine and
            // available routes have already returned.
            if (!route_complete) 
                return 3;
            
            return 4;
        }

        private List<ClubChallengeRouteViewModel> SortByEstimatedTime(List<ClubChallengeRouteViewModel> routes)
        {
            // Any order other than Descending sorts ascending, and the same rule holds in the
            // distance and elevation sorts.
            return SortOrder switch
            {
                SortOrder.Descending => routes.OrderByDescending(route => route.EstimatedTime).ToList(),
                _ => routes.OrderBy(route => route.EstimatedTime).ToList()
            };
        }

        private List<ClubChallengeRouteViewModel> SortByDistance(List<ClubChallengeRouteViewModel> routes)
        {
            return SortOrder switch
            {
                SortOrder.Descending => routes.OrderByDescending(route => route.DistanceMeters).ToList(),
                _ => routes.OrderBy(route => route.DistanceMeters).ToList()
            };
        }

        private List<ClubChallengeRouteViewModel> SortByElevation(List<ClubChallengeRouteViewModel> routes)
        {
            return SortOrder switch
            {
                SortOrder.Descending => routes.OrderByDescending(route => route.AscendedMeters).ToList(),
                _ => routes.OrderBy(route => route.AscendedMeters).ToList()
            };
        }

        /// <summary>
        /// Any filter value outside the five listed cases throws.
        /// </summary>
        private List<ClubChallengeRouteViewModel> FilterRoutes(List<ClubChallengeRouteViewModel> routes, string currentUserId)
        {
            return FilterType switch
            {
                ClubChallengeRouteFilterType.AllRoutes => routes,
                ClubChallengeRouteFilterType.MyRoutes => routes.Where(route => route.LockedByUserId == currentUserId).ToList(),
                ClubChallengeRouteFilterType.AvailableRoutes => routes.Where(route => string.IsNullOrEmpty(route.LockedByUserId)).ToList(),
                ClubChallengeRouteFilterType.PickedRoutes => routes.Where(route => !string.IsNullOrEmpty(route.LockedByUserId)).ToList(),
                ClubChallengeRouteFilterType.FinishedRoutes => routes.Where(route => route.Completion == RouteCompletion.Completed).ToList(),
                _ => throw new ArgumentOutOfRangeException($"Invalid filter type {FilterType}")
            };
        }
    }
}
