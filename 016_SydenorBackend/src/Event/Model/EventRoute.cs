/*
 * Read-only app model of an event's route, built once from the BFF EventRouteData. It converts the
 * geometry points and the optional click action into app types and copies the other values.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.Api;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Event.Model
{
    public class EventRoute
    {
        public int Id { get; }
        public string Name { get; }
        public double DistanceMeters { get; }
        public double AscendedMeters { get; }
        public int CoinsForCompletion { get; }
        public RouteGeometryPointData[] SimplifiedGeometryPoints { get; }
        public RemoteAppAction OnClickAction { get; }
        public string Thumbnail { get; }
        public HashSet<int> AvailableVideoGenerations { get; }

        public EventRoute(EventRouteData container)
        {
            Id = container.Id;
            Name = container.Name;
            DistanceMeters = container.DistanceMeters;
            AscendedMeters = container.AscendedMeters;
            CoinsForCompletion = container.CoinsForCompletion;
            // The contract points are converted with the same ToRouteGeometryPointData extension
            // that EventTileViewModel uses.
            SimplifiedGeometryPoints =
                container.SimplifiedGeometryPoints.ToRouteGeometryPointData();
            // A missing click action stays null instead of producing an empty RemoteAppAction.
            OnClickAction = container.OnClickAction != null ? new RemoteAppAction(container.OnClickAction) : null;
            Thumbnail = container.Thumbnail;
            // The set is assigned by reference, so the model and the contract share one HashSet
            // and a change to either shows in both.
            AvailableVideoGenerations = container.AvailableVideoGenerations;
        }
    }
}
