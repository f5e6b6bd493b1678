/*
 * Builds snapshots of a training session's ride data for the app, plus event argument types that
 * carry state, ride data or an action. Each public CreateRideData overload goes through
 * CreateBaseRouteRideData, which calls the generic CreateRideData to set elapsed time, travelled
 * distance and sensor values. It then adds map distance and GPS position, and runs an
 * overload-specific modifier last. The route overloads also attach a list of nearby riders: the
 * whole list when it is small, otherwise riders picked outward from the main rider by route
 * distance. Sensor keys come from the mapper passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Action;
using Sydenor.Backend.Network.SignalR.AppState.Models.Training;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Utils;
using Sydenor.Backend.Common.Extensions;

namespace Sydenor.Backend.Network.SignalR.AppState
{
    /// <summary>
    /// Carries an application state snapshot to event handlers, stored as the reference passed in.
    /// </summary>
    public class AppStateEventArgs : EventArgs
    {
        public IAppState AppState { get; }

        public AppStateEventArgs(IAppState appState)
        {
            AppState = appState;
        }
    }

    /// <summary>
    /// Carries one ride data snapshot to event handlers.
    /// </summary>
    public class RideDataEventArgs : EventArgs
    {
        public AppTrainingData RideData { get; }

        public RideDataEventArgs(AppTrainingData rideData)
        {
            RideData = rideData;
        }
    }

    /// <summary>
    /// Pairs an action type with its payload so handlers receive both together.
    /// </summary>
    public class SendActionEventArgs : EventArgs
    {
        public SendActionType Type { get; }
        public ISendActionData Data { get; }

        public SendActionEventArgs(SendActionType type, ISendActionData data)
        {
            Type = type;
            Data = data;
        }
    }
    
    public class AppTrainingDataFactory
    {
        /// <summary>
        /// Above this many riders, only this many are selected around the main rider. At or below
        /// it, every rider is sent.
        /// </summary>
        private const int MAX_RIDERS_DATA_LENGTH = 100;

        /// <summary>
        /// Maps each attribute to the key used in the Sensors dictionary. The constructor's
        /// dictionary reference is kept, so later changes to it affect later snapshots.
        /// </summary>
        private readonly Dictionary<SydenorAttribute, string> sensorDataMapper;

        public AppTrainingDataFactory(Dictionary<SydenorAttribute, string> dataMapper)
        {
            sensorDataMapper = dataMapper;
        }

        /// <summary>
        /// A null rider leaves Riders null, and ElevationGain is set only for a RouteRider.
        /// ElevationToClimb is always null from this overload.
        /// </summary>
        public AppTrainingRouteData CreateRideData(IRouteRider mainRider, IReadOnlyList<IRouteRider> sortedRiders)
        {
            return CreateBaseRouteRideData<AppTrainingRouteData>(mainRider, data =>
            {
                data.Riders = mainRider != null ? GetRidersData(mainRider, sortedRiders) : null;

                if (mainRider is RouteRider routeRider)
                {
                    data.ElevationGain = routeRider.Climb;
                }

                data.ElevationToClimb = null;
            });
        }

        public AppTrainingRouteData CreateRideData(RouteTraining training, IReadOnlyList<IRouteRider> sortedRiders)
        {
            return CreateBaseRouteRideData<AppTrainingRouteData>(training.MainRider, data =>
            {
                // Remaining climb is the route's total ascent minus the climb up to the rider's
                // current distance, clamped at zero. For example, 1200 total with 450 reached
                // gives 750, and a negative result becomes 0.
                int elevationGain = training.RouteData.RouteOverview.AscendedMeters;
                double travelledDistance = training.MainRider.RouteDistance;
                double elevationToClimb = elevationGain - training.MainRider.Route.GetClimb(travelledDistance);

                data.Riders = GetRidersData(training.MainRider, sortedRiders.ToList());
                data.ElevationGain = Math.Max(0, training.MainRider.Climb);
                data.ElevationToClimb = Math.Max(0, elevationToClimb);
            });
        }

        public AppTrainingWorkoutData CreateRideData(WorkoutTraining training)
        {
            return CreateBaseRouteRideData<AppTrainingWorkoutData>(training.MainRider, data =>
            {
                // Remaining time is the workout's full duration less the time already spent in it.
                data.RemainingTime = training.Workout.Duration - training.WorkoutTime;
            });
        }

        public AppTrainingControlWorkoutData CreateRideData(FreeRideTraining training)
        {
            return CreateBaseRouteRideData<AppTrainingControlWorkoutData>(training.MainRider, data =>
            {
                data.TargetValue = training.TargetValue;
            });
        }
        
        /// <summary>
        /// Sets the shared fields first and the caller's modifier runs last, so the modifier can
        /// overwrite any of them. A null rider gives a map distance of 0 and no GPS position.
        /// </summary>
        private T CreateBaseRouteRideData<T>(IRouteRider rider, Action<T> modifier) where T : AppTrainingData, new()
        {
            T rideData = CreateRideData<T>(rider, data =>
            {
                data.MapDistance = rider?.RouteDistance ?? 0;
                data.GpsPosition = GetRiderGpsPosition(rider);
            });

            modifier?.Invoke(rideData);

            return rideData;
        }
        
        /// <summary>
        /// Elapsed time and distance fall back to 0 for a null rider. Sensors is filled only for a
        /// SydenorRider and is null otherwise.
        /// </summary>
        private T CreateRideData<T>(IRider rider, Action<T> modifier) where T : AppTrainingData, new()
        {
            T rideData = new T
            {
                ElapsedTime = rider?.TrainingTime ?? 0,
                TravelledDistance = rider?.GetCurrentValue(SydenorAttribute.Distance) ?? 0,
                Sensors = rider is SydenorRider ? SensorRiderData((SydenorRider)rider) : null
            };

            modifier?.Invoke(rideData);

            return rideData;
        }

        /// <summary>
        /// Returns null for a null rider, otherwise the rider's current latitude and longitude.
        /// </summary>
        private static GpsPositionData GetRiderGpsPosition(IRider rider)
        {
            return rider == null ? null : new GpsPositionData
            {
                Latitude = rider.GetCurrentValue(SydenorAttribute.Latitude),
                Longitude = rider.GetCurrentValue(SydenorAttribute.Longitude)
            };
        }

        /// <summary>
        /// Returns null when either argument is null. Lists of up to MAX_RIDERS_DATA_LENGTH riders
        /// are mapped whole, in their given order.
        /// </summary>
        private static List<AppTrainingRiderData> GetRidersData(IRouteRider mainRider, IReadOnlyList<IRouteRider> allRouteRiders)
        {
            if (allRouteRiders == null || mainRider == null)
            {
                return null;
            }

            List<AppTrainingRiderData> riderDataList = new List<AppTrainingRiderData>();
            int numberOfRiders = allRouteRiders.Count;

            if (numberOfRiders <= MAX_RIDERS_DATA_LENGTH)
            {
                return allRouteRiders.Select(CreateAppTrainingRiderData).ToList();
            }

            // Binary search needs the list sorted in the order RouteRiderDistanceComparer(false)
            // defines. A negative result means the main rider was not found, and then the first
            // MAX_RIDERS_DATA_LENGTH riders are sent.
            int mainRiderIdx = allRouteRiders.ToListIfNeeded().BinarySearch(mainRider, new RouteRiderDistanceComparer(false));

            if (mainRiderIdx < 0)
            {
                return allRouteRiders.Take(MAX_RIDERS_DATA_LENGTH).Select(CreateAppTrainingRiderData).ToList();
            }

            // Two cursors walk outward from the main rider's index. Each pass takes whichever
            // neighbour is nearer by route distance, until the cap is reached or both sides run
            // out.
            int counter = 0;
            int nextLeftRiderIdx = mainRiderIdx - 1;
            int nextRightRiderIdx = mainRiderIdx + 1;
            bool isLeftRidersOut = nextLeftRiderIdx < 0;
            bool isRightRidersOut = nextRightRiderIdx >= numberOfRiders;

            while (counter < MAX_RIDERS_DATA_LENGTH && !(isLeftRidersOut && isRightRidersOut))
            {
                // The helpers skip entries that are not T, null ones included. They report through
                // the out parameter the index where they stopped, so each cursor sits on the rider
                // just found.
                IRouteRider leftRider = GetNextLeftRider<IRouteRider>(nextLeftRiderIdx, allRouteRiders, out nextLeftRiderIdx);
                IRouteRider rightRider = GetNextRightRider<IRouteRider>(nextRightRiderIdx, allRouteRiders, out nextRightRiderIdx);

                isLeftRidersOut = leftRider == null;
                isRightRidersOut = rightRider == null;

                if (isLeftRidersOut && isRightRidersOut)
                {
                    break;
                }

                if (isRightRidersOut)
                {
                    riderDataList.Add(CreateAppTrainingRiderData(leftRider));
                    // Only the cursor whose rider was added moves, so the other side's rider is
                    // fetched again on the next pass.
                    nextLeftRiderIdx--;
                    counter++;
                }
                else if (isLeftRidersOut)
                {
                    riderDataList.Add(CreateAppTrainingRiderData(rightRider));
                    nextRightRiderIdx++;
                    counter++;
                }
                else
                {
                    double mainRiderDistance = mainRider.RouteDistance;
                    double leftExtendedSearchRiderDistance = leftRider.RouteDistance;
                    double rightExtendedSearchRiderDistance = rightRider.RouteDistance;

                    // Ties go to the right. Example: main at 500, left at 480 and right at 530
                    // give 20 against 30, so left is added; with left at 470, both are 30 and
                    // right is added.
                    if (Math.Abs(mainRiderDistance - leftExtendedSearchRiderDistance) < Math.Abs(rightExtendedSearchRiderDistance - mainRiderDistance))
                    {
                        riderDataList.Add(CreateAppTrainingRiderData(leftRider));
                        nextLeftRiderIdx--;
                    }
                    else
                    {
                        riderDataList.Add(CreateAppTrainingRiderData(rightRider));
                        nextRightRiderIdx++;
                    }

                    counter++;
                }
            }

            return riderDataList;
        }
        
        /// <summary>
        /// Adds one entry for each mapped attribute the rider supports, keyed by its mapped name.
        /// Dictionary.Add throws if two attributes map to the same name.
        /// </summary>
        private Dictionary<string, double> SensorRiderData(SydenorRider rider)
        {
            Dictionary<string, double> data = new Dictionary<string, double>();
            
            foreach (var attributeToFieldKeyPair in sensorDataMapper)
            {
                if (rider.SupportAttribute(attributeToFieldKeyPair.Key))
                {
                    data.Add(attributeToFieldKeyPair.Value, rider.GetCurrentValue(attributeToFieldKeyPair.Key));
                }
            }

            return data;
        }

        /// <summary>
        /// Builds one list entry from the rider's GPS position, short name and route distance.
        /// </summary>
        private static AppTrainingRiderData CreateAppTrainingRiderData(IRouteRider iRider)
        {
            return new AppTrainingRiderData
            {
                GpsPosition = GetRiderGpsPosition(iRider),
                Name = iRider.NameShort,
                MapDistance = iRider.RouteDistance
            };
        }
        
        /// <summary>
        /// Scans downward from startIndex to the first entry that is a T. Once it passes index zero
        /// it returns null, with leftIdx below zero.
        /// </summary>
        private static IRouteRider GetNextLeftRider<T>(int startIndex, IReadOnlyList<IRouteRider> allRouteRiders, out int leftIdx) where T : IRouteRider
        {
            leftIdx = startIndex;

            while (true)
            {
                if (leftIdx < 0)
                {
                    return null;
                }

                IRouteRider rider = allRouteRiders[leftIdx];

                if (rider is T typedRider)
                {
                    return typedRider;
                }
                else
                {
                    leftIdx--;
                }
            }
        }

        /// <summary>
        /// Scans upward from startIndex to the first entry that is a T. It returns null once
        /// rightIdx reaches Count.
        /// </summary>
        private static IRouteRider GetNextRightRider<T>(int startIndex, IReadOnlyList<IRouteRider> allRouteRiders, out int rightIdx) where T : IRouteRider
        {
            rightIdx = startIndex;

            while (true)
            {
                if (rightIdx >= allRouteRiders.Count)
                {
                    return null;
                }

                IRouteRider rider = allRouteRiders[rightIdx];

                if (rider is T typedRider)
                {
                    return typedRider;
                }
                else
                {
                    rightIdx++;
                }
            }
        }
    }
}
