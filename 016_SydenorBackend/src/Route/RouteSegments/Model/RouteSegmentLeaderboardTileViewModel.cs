/*
 * Builds a tile view model for a route segment's overall and friends leaderboards from contract
 * data. Unlike the other tiles, its properties have public setters. Each leaderboard is converted
 * entry by entry, and a missing list becomes an empty one, so both lists are non-null right after
 * construction. Analytics come from the address when one is given, otherwise from the tile name
 * and the segment id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegmentLeaderboardTileViewModel : BaseTileViewModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public RouteSegmentType Type { get; set; }
        public string ClimbCategory { get; set; }
        
        public RemoteAppAction AppAction { get; set; }
        
        public string LeaderboardTitle { get; set; }
        public List<RouteSegmentLeaderboardEntry> Leaderboard { get; set; }
        public string FriendsLeaderboardTitle { get; set; }
        public List<RouteSegmentLeaderboardEntry> FriendsLeaderboard { get; set; }

        public override ITileAnalyticsData Analytics { get; }

        /// <summary>
        /// The base tile gets null as its click action; navigation is held in AppAction instead.
        /// </summary>
        public RouteSegmentLeaderboardTileViewModel(
            RouteSegmentLeaderboardTileViewModelContractData leaderboard,
            IAddressable address = null) : base(leaderboard.Context, null)
        {
            if (leaderboard is null)
                throw new ArgumentNullException(nameof(leaderboard));
            
            Id = leaderboard.Id;
            Name = leaderboard.Name;
            Type = leaderboard.Type;
            ClimbCategory = leaderboard.ClimbCategory;
            // The action is built even when the contract URL is null or empty, unlike in
            // RouteSegmentTrophy, which checks for that.
            AppAction = new RemoteAppAction(leaderboard.AppActionUrl);
            LeaderboardTitle = leaderboard.LeaderboardTitle;
            // Keeps the entry order. For example, a null list gives an empty list, and three
            // contract entries give three wrapped entries in the same order.
            Leaderboard = leaderboard.Leaderboard
                ?.Select(l => new RouteSegmentLeaderboardEntry(l))
                .ToList() ?? new List<RouteSegmentLeaderboardEntry>();
            FriendsLeaderboardTitle = leaderboard.FriendsLeaderboardTitle;
            FriendsLeaderboard = leaderboard.FriendsLeaderboard
                ?.Select(l => new RouteSegmentLeaderboardEntry(l))
                .ToList() ?? new List<RouteSegmentLeaderboardEntry>();

            // The fixed name "route-segment-leaderboard-tile" together with Id keys the analytics
            // when no address is given.
            Analytics = address == null ?
                new TileAnalyticsData("route-segment-leaderboard-tile", Id) :
                new AddressableTileAnalyticsData(address);
        }
    }
}
