/*
 * Lazily loads one sample route and one sample workout from Unity Resources text assets under a
 * fixed folder, and caches each in a static field. Route deserializes a detail JSON into contract
 * data, parses a geometry JSON and combines the two into a RouteDetail. Workout deserializes one
 * JSON into a WorkoutDetail. Any exception while loading is logged and yields null.
 */
using System;
using SoldeTia.Bff.Model.Response;
using NLog;
using PeldaRia.Logging;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.UI;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout.Model;
using UnityEngine;


namespace Sydenor.Backend.Training.Customization
{
    public static class CustomizationMockDataStore
    {
        /// <summary>
        /// Prefix joined to the asset names; Resources.Load paths are relative to a Resources
        /// folder and leave out the file extension.
        /// </summary>
        private const string ResourcesMockedDataSource = "RideScreenCustomization/";
    
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private static RouteDetail route;
        private static WorkoutDetail workout;

        /// <summary>
        /// A null result is not cached, so after a failed load every later access retries the load
        /// and logs again.
        /// </summary>
        public static RouteDetail Route => route ?? (route = LoadTheRoute());
        public static WorkoutDetail Workout => workout ?? (workout = LoadTheWorkout());

        private static RouteDetail LoadTheRoute()
        {
            try
            {
                // A missing asset makes Load return null, so the .text access throws and the catch
                // returns null.
                var routeJsonDetail = Resources.Load<TextAsset>($"{ResourcesMockedDataSource}route_96513_detail");
                var routeJsonGeometry = Resources.Load<TextAsset>($"{ResourcesMockedDataSource}route_96513_geometry");
            
                var routeDetail = routeJsonDetail.text.ToObject<RouteDetailContractData>();
                var routeGeometry = RouteDataFactory.ParseRouteGeometry(routeJsonGeometry.text);

                var route = new RouteDetail(routeDetail, routeGeometry);
                return route;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while setting the route [Err:{Message}]", ex.Message);
                return null;
            }
        }

        private static WorkoutDetail LoadTheWorkout()
        {
            try
            {
                var routeJsonDetail = Resources.Load<TextAsset>($"{ResourcesMockedDataSource}workout_658498_detail");
                var workoutContractData = routeJsonDetail.text.ToObject<WorkoutDetailContractData>();
                var workoutDetailData = new WorkoutDetail(workoutContractData, false);
                return workoutDetailData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while setting the workout [Err:{Message}]", ex.Message);
                return null;
            }
        }
    }
}
