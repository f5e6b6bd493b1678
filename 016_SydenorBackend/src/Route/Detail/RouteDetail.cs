/*
 * Builds a route model by pairing route metadata, from either a creator preview or a BFF detail
 * contract, with geometry and video-point data downloaded separately. A multi-lap conversion later
 * swaps the overview, geometry and event finish on an existing instance. CheckConsistency compares
 * the overview distance with the last geometry point and, for video routes, the last video point,
 * logging each mismatch. The file also holds the JSON shapes for geometry and video points, and
 * finish results that can be refreshed from rider information.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using SoldeTia.Bff.Model.Response;
using MPCommon.Messages;
using NLog;
using Sydenor.Backend.Common.Interfaces;
using Sydenor.Backend.Route.Api;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using MultiplayerExtensions = Sydenor.Backend.Multiplayer.MultiplayerExtensions;
using SydenorLog = PeldaRia.Logging.SydenorLogger;

namespace Sydenor.Backend.Route.Detail
{
    public class RouteDetail : IWithId
    {
        /// <summary>
        /// Shared logger used only by CheckConsistency to report why a route fails.
        /// </summary>
        private static readonly ILogger Log = SydenorLog.GetLogger();
        public int Id { get; }
        public RouteOverview RouteOverview { get; private set; }
        public int RatingsCount { get; }
        public RouteArPropertiesData ArProperties { get; }
        public IReadOnlyList<RouteVideoGeneration> VideoGenerations { get; }

        public EventFinish EventFinish { get; private set; }
        public TimeSpan PersonalRecord { get; }

        public IReadOnlyList<RouteGeometryPointData> Geometry { get; private set; }
        public IReadOnlyList<RouteVideoPointData> VideoPoints { get; }
        public bool IsFavourite { get; }
        /// <summary>
        /// With null VideoGenerations the lifted comparison of a null int? with 0 is false, so a
        /// missing list counts as no video.
        /// </summary>
        public bool HasVideo => this.VideoGenerations?.Count > 0;
        /// <summary>
        /// True only when AR properties exist and carry a non-empty AR file URL, which selects the
        /// strict video check in CheckConsistency.
        /// </summary>
        public bool IsAr => !string.IsNullOrEmpty(this.ArProperties?.ArFileUrl);
        /// <summary>
        /// Set only by the contract constructor; a preview detail leaves it null, so
        /// WasAlreadyRatedByCurrentUser is false there.
        /// </summary>
        private int? UserRouteRating { get; }

        public List<RouteSegment> RouteSegments { get; }
        public bool IsVideoRoute { get; }
        public List<RouteClimb> RouteClimbs { get; }

        /// <summary>
        /// Preview routes leave Id and RatingsCount at 0 and RouteSegments and RouteClimbs null
        /// rather than empty, and are always marked as video routes. geometryVideoPointsData is
        /// dereferenced without a check, so callers must pass it.
        /// </summary>
        public RouteDetail(RouteCreatorPreviewData container, RouteGeometryVideoPointsData geometryVideoPointsData)
        {
            if (container == null)
                throw new ArgumentNullException(
                    $"{nameof(RouteDetail)} cannot be created because {nameof(container)} is null.");
            RouteOverview = new RouteOverview(container);
            ArProperties = container.ArProperties;
            VideoGenerations = ResolveVideoGenerations(container);
            // The arrays are assigned by reference, so this detail and the data object share the
            // same geometry and video-point arrays.
            Geometry = geometryVideoPointsData.Geometry;
            VideoPoints = geometryVideoPointsData.VideoPoints;
            IsVideoRoute = true;
            
            // Prefers non-empty video generations; otherwise wraps the older video set into one
            // generation numbered 1, for example two set entries becoming one generation with two
            // videos at fixed 29.97 fps, no preview flag and no optical flows. With neither
            // present the result is an empty list.
            IReadOnlyList<RouteVideoGeneration> ResolveVideoGenerations(RouteCreatorPreviewData c)
            {
                if (c.VideoGenerations?.Length > 0) 
                    return c.VideoGenerations;

                if (c.VideoSet == null || c.VideoSet.Length == 0)
                    return new List<RouteVideoGeneration>();

                return new List<RouteVideoGeneration>
                {
                    new RouteVideoGeneration
                    {
                        Generation = 1,
                        Videos = c.VideoSet.Select(v => new RouteVideoData
                        {
                            Url = v.Url,
                            Quality = v.Quality,
                            SizeBytes = v.SizeBytes,
                            Fps = "29.97",
                            IsPreview = false
                        }).ToList(),
                        OpticalFlows = new List<RouteVideoOpticalFlowData>()
                    }
                };
            }
        }

        /// <summary>
        /// Detail routes take their Id from the built overview, convert AR properties and video
        /// generations with extension methods, and start with no event finish until a multi-lap
        /// conversion supplies one.
        /// </summary>
        public RouteDetail(RouteDetailContractData container, RouteGeometryVideoPointsData geometryVideoPointsData)
        {
            if (container == null)
                throw new ArgumentNullException(
                    $"{nameof(RouteDetail)} cannot be created because {nameof(container)} is null.");
            RouteOverview = new RouteOverview(container);
            Id = RouteOverview.Id;
            RatingsCount = container.RatingsCount;
            ArProperties = container.ArProperties.ToArProperties();
            VideoGenerations = container.VideoGenerations.ToRouteGenerations();
            EventFinish = null;
            PersonalRecord = container.PersonalRecord;
            Geometry = geometryVideoPointsData.Geometry;
            VideoPoints = geometryVideoPointsData.VideoPoints;
            IsFavourite = container.IsFavourite;
            UserRouteRating = container.UserRouteRating;
            // Missing segments or climbs become empty lists, so callers can iterate them without
            // null checks on this path.
            RouteSegments = container.Segments?.Select(s => new RouteSegment(s)).ToList() ??
                            new List<RouteSegment>();
            IsVideoRoute = container.IsVideoRoute;
            RouteClimbs = container.Climbs?.Select(c => new RouteClimb(c)).ToList() ??
                          new List<RouteClimb>();
        }

        public bool WasAlreadyRatedByCurrentUser => UserRouteRating.HasValue;

        /// <summary>
        /// Works on the detail argument, not on this instance, and returns that same object. The
        /// overview is converted first because the event finish then copies the multi-lap distance
        /// from it. Video points are left as they were, and the new geometry should end at the new
        /// overview distance for the geometry check in CheckConsistency to pass.
        /// </summary>
        public RouteDetail ToMultiLapRouteDetail(RouteDetail detail, int lapCount,
            IReadOnlyList<RouteGeometryPointData> geometry,
            EventFinish eventFinish)
        {
            detail.RouteOverview = detail.RouteOverview.ToMultiLapRouteOverview(detail.RouteOverview, lapCount);
            eventFinish.DistanceMeters = detail.RouteOverview.DistanceMeters;
            detail.Geometry = geometry;
            detail.EventFinish = eventFinish;
            return detail;
        }

        /// <summary>
        /// Returns false at once for a missing overview or fewer than two geometry points; a
        /// geometry distance mismatch is logged but checking goes on so video problems are logged
        /// too.
        /// </summary>
        public bool CheckConsistency()
        {
            if (RouteOverview == null)
            {
                Log.Error("Route consistency check - Route overview is null [Route: {Route}]", Id);
                return false;
            }

            if (Geometry == null || Geometry.Count < 2)
            {
                Log.Error("Route consistency check - geometry points issue [Route: {Route}, Geo: {Geometry}]",
                    Id, Geometry);
                return false;
            }

            var distance = RouteOverview.DistanceMeters;
            var lastGeoPoint = Geometry.Last().Distance;
            // A 0.01 tolerance absorbs rounding: overview 12000.0 with a last point at 12000.005
            // matches, while 12000.02 does not.
            var geometryMatch = Math.Abs(distance - lastGeoPoint) < 0.01;
            if (!geometryMatch)
                Log.Error(
                    "Route consistency check - distance and geometry mismatch [Route: {Route}, Distance: {Distance}, LastPoint: {LastPoint}]",
                    Id, distance, lastGeoPoint);

            // Routes without video generations are judged by the geometry match alone.
            if (!HasVideo)
                return geometryMatch;

            // A video route needs at least two video points; otherwise it fails even if the
            // geometry matched.
            if (VideoPoints == null || VideoPoints.Count < 2)
            {
                Log.Error("Route consistency check - video points issue [Route: {Route}, Video: {Video}]",
                    Id, VideoPoints);
                return false;
            }

            var lastVideoPoint = VideoPoints.Last().Distance;
            // AR routes need the video to end at the route distance within 0.01, but non-AR video
            // may end early: a last video point at 11950 for a 12000 route passes the non-AR
            // branch and fails the AR branch.
            if (IsAr)
            {
                var videoMatch = Math.Abs(distance - lastVideoPoint) < 0.01;
                if (!videoMatch)
                    Log.Error(
                        "Route consistency check - AR distance and video points mismatch [Route: {Route}, Distance: {Distance}, LastPoint: {LastPoint}]",
                        Id, distance, lastVideoPoint);

                return geometryMatch && videoMatch;
            }
            else
            {
                var videoMatch = lastVideoPoint <= distance;
                if (!videoMatch)
                    Log.Error(
                        "Route consistency check - Non AR distance and video points check failure [Route: {Route}, Distance: {Distance}, LastPoint: {LastPoint}]",
                        Id, distance, lastVideoPoint);

                return geometryMatch && videoMatch;
            }
        }
    }

    /// <summary>
    /// JSON shape of the CDN geometry file, with a "geometry" array and a "video_points" array;
    /// both constructors copy these arrays into the detail unchanged.
    /// </summary>
    public class RouteGeometryVideoPointsData
    {
        [JsonPropertyName("geometry")] public RouteGeometryPointData[] Geometry { get; set; }
        [JsonPropertyName("video_points")] public RouteVideoPointData[] VideoPoints { get; set; }
    }

    /// <summary>
    /// Pairs a distance along the route with a video time, read from the "distance" and "time" JSON
    /// fields.
    /// </summary>
    public class RouteVideoPointData
    {
        [JsonPropertyName("distance")] public double Distance { get; set; }
        [JsonPropertyName("time")] public double VideoTime { get; set; }
    }
    
    
    /// <summary>
    /// Should not be used in the future - check RouteVideoGeneration.cs
    /// </summary>
    [Obsolete("Should not be used in the future - check RouteVideoGeneration.cs")]
    public class RouteVideoSetData
    {
        [JsonPropertyName("url")] public string Url { get; set; }
        [JsonPropertyName("quality")] public int Quality { get; set; }
        [JsonPropertyName("sizeBytes")] public long SizeBytes { get; set; }
        [JsonPropertyName("isOpticalFlow")] public bool IsOpticalFlow { get; set; }
    }

    /// <summary>
    /// One rider's finish entry; UpdateRiderInfo overwrites only the profile fields, while
    /// FirebaseUid, Position, Time and TimeMilliseconds stay as they are.
    /// </summary>
    public class UserEventFinishResult
    {
        public string FirebaseUid { get; set; }
        public int Position { get; set; }
        public TimeSpan Time { get; set; }
        public long TimeMilliseconds { get; set; }
        public string UserAvatarUrl { get; set; }
        public UserGender Gender { get; set; }
        public string NameShort { get; set; }
        public string NameLong { get; set; }
        public string TeamName { get; set; }
        public string UserName { get; set; }
        public string CountryCode { get; set; }
        public int CareerLevelIndex { get; set; }
    }

    /// <summary>
    /// Both overloads change the result in place and return the same instance so calls can be
    /// chained.
    /// </summary>
    public static class UserEventFinishResultExtension
    {
        /// <summary>
        /// Updates the user event result based on the provided rider info.
        /// </summary>
        /// <param name="riderInfo">Source of rider info</param>
        public static UserEventFinishResult UpdateRiderInfo(this UserEventFinishResult thiz, IRider riderInfo)
        {
            // Updates only when the rider's FirebaseUid equals the result's; string == is ordinal,
            // and two null ids count as equal.
            if (riderInfo == null || thiz.FirebaseUid != riderInfo.FirebaseUid)
                return thiz;

            thiz.UserAvatarUrl = riderInfo.AvatarUrl;
            thiz.Gender = riderInfo.Gender;
            thiz.UserName = riderInfo.Username;
            thiz.NameShort = riderInfo.NameShort;
            thiz.NameLong = riderInfo.NameLong;
            thiz.TeamName = riderInfo.Team;
            thiz.CountryCode = riderInfo.CountryCode;
            thiz.CareerLevelIndex = riderInfo.CareerLevelIndex;
            return thiz;
        }

        /// <summary>
        /// Updates the user event result based on the provided rider info.
        /// </summary>
        /// <param name="riderInfo">Source of rider info</param>
        public static UserEventFinishResult UpdateRiderInfo(this UserEventFinishResult thiz, RiderInfo riderInfo)
        {
            // Same guard as the IRider overload; this one builds the short and long names from
            // username, first and last name instead of taking ready-made names.
            if (riderInfo == null || thiz.FirebaseUid != riderInfo.FirebaseUid)
                return thiz;

            thiz.UserAvatarUrl = riderInfo.AvatarUrl;
            // Gender is converted from the rider info form to UserGender through the multiplayer
            // extension.
            thiz.Gender = MultiplayerExtensions.ToUserGender(riderInfo.Gender);
            thiz.UserName = riderInfo.Username;
            thiz.NameShort = RiderNameFormatter.FormatName(RiderDisplayStyle.NameShort, riderInfo.Username,
                riderInfo.Firstname, riderInfo.Lastname);
            thiz.NameLong = RiderNameFormatter.FormatName(RiderDisplayStyle.NameLong, riderInfo.Username,
                riderInfo.Firstname, riderInfo.Lastname);
            thiz.TeamName = riderInfo.Team;
            thiz.CountryCode = riderInfo.CountryCode;
            thiz.CareerLevelIndex = riderInfo.CareerLevelIndex;
            return thiz;
        }
    }
}
