/*
 * Orders route riders by RouteDistance, ascending or descending by the constructor flag. Null
 * riders sort first in ascending order and last in descending order, and two nulls compare as
 * equal.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Sample;
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders.Settings;
using PeldaRia.GeoMaths;
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training.Riders {

    public class RouteRiderDistanceComparer : Comparer<IRouteRider> {

        private readonly int multiplier;

        public bool AscendingOrderExpected { get; }

        public RouteRiderDistanceComparer(bool ascendingOrderExpected) {
            AscendingOrderExpected = ascendingOrderExpected;
            multiplier = ascendingOrderExpected ? 1 : -1;
        }

        /// <summary>
        /// Example, descending (multiplier -1): riders at 10 and 20 give CompareTo -1, times -1 is
        /// 1, so the rider at 20 comes first; null x against a rider gives -(-1) = 1, putting the
        /// null last.
        /// </summary>
        public override int Compare(IRouteRider x, IRouteRider y) => x is null ? y is null ? 0 : -multiplier : y is null ? multiplier : multiplier * x.RouteDistance.CompareTo(y.RouteDistance);
    }
}
