/*
 * Turns route geometry JSON text into a RouteGeometryVideoPointsData holding two arrays. The
 * public entry converts the text into a dictionary. The private overload then pulls the "geometry"
 * and "video_points" arrays from it. Each array element is mapped by its own point parser, which
 * reads double fields by key. The key names live in the constants, so both point kinds read the
 * same "distance" key.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Utils;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using UnityEngine;

namespace Sydenor.Backend.Route.Detail
{
    public static class RouteDataFactory
    {
        private const string Geometry = "geometry";
        private const string VideoPoints = "video_points";
        private const string Distance = "distance";
        private const string Time = "time";
        private const string Latitude = "latitude";
        private const string Longitude = "longitude";
        private const string Altitude = "altitude";

        /// <summary>
        /// Only public entry point; the private overloads do the field mapping once the text has
        /// become a dictionary.
        /// </summary>
        public static RouteGeometryVideoPointsData ParseRouteGeometry(string json)
        {
            return ParseRouteGeometry(JsonUtils.ToDictionary(json));
        }

        private static RouteGeometryVideoPointsData ParseRouteGeometry(IDictionary<string, object> data)
        {
            return new RouteGeometryVideoPointsData
            {
                Geometry = ParseGeometryPoints(data.GetJsonArray(Geometry)),
                VideoPoints = ParseRouteVideoPoints(data.GetJsonArray(VideoPoints))
            };
        }

        private static RouteVideoPointData[] ParseRouteVideoPoints(IList<object> data)
        {
            return data.ParseList(ParseVideoPoint).ToArray();
        }

        /// <summary>
        /// Each video point keeps two values from its element: "distance" goes into Distance and
        /// "time" goes into VideoTime.
        /// </summary>
        private static RouteVideoPointData ParseVideoPoint(IDictionary<string, object> data)
        {
            return new RouteVideoPointData
            {
                Distance = data.GetDouble(Distance),
                VideoTime = data.GetDouble(Time)
            };
        }

        private static RouteGeometryPointData[] ParseGeometryPoints(IList<object> data)
        {
            return data.ParseList(ParseGeometryPoint).ToArray();
        }

        /// <summary>
        /// Geometry points read four doubles per element; the "distance" key is the same one video
        /// points use.
        /// </summary>
        private static RouteGeometryPointData ParseGeometryPoint(IDictionary<string, object> data)
        {
            return new RouteGeometryPointData
            {
                Latitude = data.GetDouble(Latitude),
                Longitude = data.GetDouble(Longitude),
                Distance = data.GetDouble(Distance),
                Altitude = data.GetDouble(Altitude)
            };
        }
    }
}
