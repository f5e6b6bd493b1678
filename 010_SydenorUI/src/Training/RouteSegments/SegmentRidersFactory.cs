/*
 * Builds one segment rider for a recorded effort, copying that effort's rider data, avatar setup
 * and bike properties, and places it a random 15 to 39 behind the main rider's current lap
 * distance.
 */
using System;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Debug = UnityEngine.Debug;

namespace Sydenor.UI.Training.RouteSegments
{
    public static class SegmentRidersFactory
    {
        public static SegmentRider Create(RouteSegmentEffort effort, RouteSegment segment, RouteRider realRider, IAssetInstanceManager assetInstanceManager)
        {
            var rnd = new Random();
            // Next excludes its upper bound, so the gap is 15 to 39; e.g. main rider at 860 with
            // gap 20 spawns the rider at 840.
            var distanceGap = rnd.Next(15, 40);
            var settings = new SegmentRiderSettings
            {
                Segment = segment,
                Effort = effort,

                RealRider = realRider,
                RealRiderDistanceGap = distanceGap,

                Route = realRider.Route,
                SpawnDistance = realRider.LapDistance - distanceGap,

                Ftp = effort.Rider.Ftp,
                Weight = effort.Rider.Weight,
                BikePhysicalModelProperties = effort.AvatarSetup.GetBikePropertiesFromSetup(assetInstanceManager),
                Gender = effort.Rider.Gender,
                AvatarSetup = effort.AvatarSetup,
                ProfileImageUrl = effort.Rider.ProfileImageUrl,
            };

            return new SegmentRider(settings);
        }
    }
}
