/*
 * A rider placed on a route trajectory, with route and lap distance, finish state and finish time,
 * multi-lap setup and list visibility flags.
 */
using Sydenor.Backend.Avatar.Model;
using PeldaRia.GeoMaths;

namespace Sydenor.Backend.Training.Riders
{
    public static class RouteFinishTime
    {
        /// <summary>
        /// double.MaxValue compares greater than any real finish time, so ascending sorts by finish
        /// time place such riders last.
        /// </summary>
        public const double InvalidFinishTime = double.MaxValue;
    }
    
    public interface IRouteRider : IRider
    {
        Trajectory Route { get; }
        double RouteDistance { get; }
        double LapDistance { get; }
        bool IsAtFinish { get; }
        double FinishTime { get; }

        void BackToStart();
        void SetMultiLap(int lapCount, double lapLength);
        bool HiddenInRiderListViews { get; set; }
        UserAvatarSetup AvatarSetup { get; }
        bool IsPriorityRider { get; set; }
    }
}
