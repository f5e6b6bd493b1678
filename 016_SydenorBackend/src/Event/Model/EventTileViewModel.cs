/*
 * Builds the view model for an event tile from EventTileViewModelContractData. Type and status go
 * through the EventsConverter extensions, and distance, ascent, geometry and fallback thumbnail
 * come from the optional Route. Most other values are copied directly. Analytics come from the
 * address when one is given, or else use the "event" label with the event id.
 * EventInvitationTileViewModel builds on this constructor and replaces the analytics.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Event;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Api;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Api;

namespace Sydenor.Backend.Event.Model
{
    public class EventTileViewModel : BaseTileViewModel
    {
        public string EventId { get; }
        public EventType Type { get; }
        
        public string Title { get; }
        
        public DateTime StartDateTime { get; }
        
        public EventStatus Status { get; }
        
        public bool IsRegistered { get; }
        
        public bool Drafting { get; }
        
        public bool IsPublic { get; }
        
        public bool IsPasswordSecured { get; }
        
        public bool IsOnlySmartTrainers { get; }

        public bool IsSydenorOfficial { get; }
        
        public int Laps { get; }
        
        public int Coins { get; }
        
        public double DistanceMeters { get; }
        
        public double AscendedMeters { get; }
        
        public int RegisteredCount { get; }
        
        public int Capacity { get; }
        
        public IReadOnlyList<RouteGeometryPointData> SimplifiedGeometryPoints { get; }
        
        public string Thumbnail { get; }

        public override ITileAnalyticsData Analytics { get; }

        /// <summary>
        /// The base call reads data.Context, so null data throws before any field is set.
        /// </summary>
        public EventTileViewModel(EventTileViewModelContractData data, IAddressable address = null) : base(data.Context, data.OnClickAction)
        {
            EventId = data.Id;
            // ToEventType and ToEventStatus throw ArgumentOutOfRangeException for unmapped values,
            // so an unknown type or status aborts the whole tile.
            Type = data.Type.ToEventType();
            Title = data.Title;
            StartDateTime = data.StartTimeUtc;
            Coins = data.CoinsForCompletion;
            Status = data.Status.ToEventStatus();
            IsRegistered = data.IsUserRegistered;
            IsSydenorOfficial = data.IsOfficial;
            Laps = data.Laps;
            // A missing route yields 0 distance and 0 ascent instead of throwing.
            DistanceMeters = data.Route?.DistanceMeters ?? 0;
            AscendedMeters = data.Route?.AscendedMeters ?? 0;
            RegisteredCount = data.ParticipantsCount;
            Capacity = data.Capacity;
            // A missing route leaves the geometry null, so readers of SimplifiedGeometryPoints
            // must handle null.
            SimplifiedGeometryPoints = data.Route?.SimplifiedGeometryPoints.ToRouteGeometryPointData();
            // A non-empty ImageUrl wins. For example, if ImageUrl is "" the route thumbnail is
            // used, or null when there is no route.
            Thumbnail = string.IsNullOrEmpty(data.ImageUrl) ? data.Route?.Thumbnail : data.ImageUrl;
            Drafting = data.Drafting;
            IsPublic = data.IsPublic;
            IsPasswordSecured = data.IsPasswordSecured;
            IsOnlySmartTrainers = data.IsOnlySmartTrainers;
            
            // With no address, analytics use the "event" label with the event id; otherwise the
            // analytics data comes from the address.
            Analytics = address == null
                ? new TileAnalyticsData("event", EventId)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
