/*
 * A training that is both ITraining and IAnalyticTraining. It holds a main rider and all riders,
 * accepts net riders being added and removed, and raises events when riders change.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public interface IOrchestratedTraining : ITraining, IAnalyticTraining
    {
        event Action<IRouteRider> RiderAdded;
        /// <summary>
        /// Unlike RiderAdded, this passes an int and not the rider object.
        /// </summary>
        event Action<int> RiderRemoved;

        IRouteRider MainRider { get; }
        IEnumerable<IRouteRider> AllRiders { get; }

        void AddNetRider(NetRider rider);

        void RemoveNetRider(NetRider rider);
    }
}
