/*
 * Tests the ride physics. Route builds a trajectory with points 50 m apart, and Rider puts a 75 kg
 * ghost rider with a fixed power on it. Ride steps the rider in quarter-second increments until
 * the finish or a time limit. The tests check flat versus climbing speed, a single finish, the
 * power saving from drafting, the easing of climbs by the reality level, and that out-of-range
 * time steps leave the rider unchanged.
 */
using System;
using PeldaRia.GeoMaths;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Xunit;

namespace Sydenor.Tests.Backend.Training
{
    /// <summary>
    /// A rider on a route: its power and the route's slope go through RiderPhysics.CalculateSpeed
    /// each step; speed, distance and the finish come out.
    /// </summary>
    public class RidingTests
    {
        // Points every 50 m along a meridian at the given altitudes.
        private static Trajectory Route(params double[] altitudes)
        {
            var points = new GeoPoint[altitudes.Length];
            var distances = new double[altitudes.Length];
            for (int i = 0; i < altitudes.Length; i++)
            {
                // A degree of latitude is about 111,195 m, so each point lies 50 m further north.
                points[i] = new GeoPoint(46.0 + i * 50 / 111_195.0, 10.0, altitudes[i]);
                distances[i] = i * 50;
            }
            var route = new Trajectory();
            // Distances are given explicitly as 0, 50, 100 and so on, matching the point spacing.
            route.Load(points, distances);
            return route;
        }

        private static GhostRider Rider(Trajectory route, double power) =>
            new GhostRider(new GhostRiderSettings
            {
                UserName = "ghost", Route = route, Weight = 75,
                BikePhysicalModelProperties = BikePhysicalModelProperties.DefaultRoad
            }) { Power = power };

        // Rides in steps of dt seconds until the finish or the time limit; gives the time ridden.
        private static double Ride(GhostRider rider, double seconds, double dt = 0.25)
        {
            double t = 0;
            while (t < seconds && !rider.IsAtFinish)
            {
                t += dt;
                // Time is advanced before the update, so the first step covers dt.
                rider.Update(t, t);
            }
            // Returned at the first multiple of dt that reaches the limit, or when the finish is
            // reached.
            return t;
        }

        [Fact]
        public void ARiderAcceleratesOnTheFlatSlowsOnTheClimbAndFinishesOnce()
        {
            // 150 m flat, then 150 m at 6 %.
            var rider = Rider(Route(0, 0, 0, 0, 3, 6, 9), 250);
            int finishes = 0;
            rider.FinishLineCrossed += _ => finishes++;

            Ride(rider, 15);
            var flatSpeed = rider.Speed;
            Assert.InRange(rider.RouteDistance, 80, 150);
            Assert.InRange(flatSpeed, 7, 13);

            // Runs until the finish; the returned time bounds FinishTime below.
            var time = Ride(rider, 200);
            var climbSpeed = rider.Speed;
            // The rider is already at the finish, so this loop makes no update.
            Ride(rider, 10);

            Assert.True(rider.IsAtFinish);
            // The distance stops at the route's end, 6 × 50 m.
            Assert.Equal(300, rider.RouteDistance);
            Assert.Equal(1, finishes);
            Assert.InRange(rider.FinishTime, 20, time);
            Assert.InRange(climbSpeed, 2, flatSpeed - 2);
        }

        [Fact]
        public void ADraftedRiderSavesTheSoloPowerLessTheDraftedPower()
        {
            var physics = new RiderPhysics(75, BikePhysicalModelProperties.DefaultRoad);
            double speed = 10, slope = 0.02;
            var solo = physics.GetOpposingForce(speed, slope, 0).Total;
            var drafted = physics.GetOpposingForce(speed, slope, 0.5).Total;

            var (power, percent) = new DraftingController(1, physics).GetPowerSaving(0.5f, slope, speed);

            // Power saving is the drag force saved times speed, newtons times m/s giving watts;
            // the percentage is the saved force over the solo force.
            Assert.Equal((solo - drafted) * speed, power, 6);
            Assert.Equal((solo - drafted) / solo * 100, percent, 6);
        }

        [Theory]
        [InlineData(0.05, 0.5, 0.025)]
        [InlineData(0.05, 0.0, 0.0)]
        [InlineData(-0.04, 0.5, -0.04)]
        public void AReducedRealityLevelEasesClimbsButNotDescents(double grade, double reality, double equivalentGrade)
        {
            static double[] Altitudes(double g)
            {
                var a = new double[60];
                for (int i = 0; i < a.Length; i++) a[i] = 1000 + i * 50 * g;
                return a;
            }

            // Sixty points 50 m apart give a 2950 m route. Grade 0.05 at reality 0.5 must ride
            // like 0.025, and at reality 0 like flat; the descent of -0.04 is left unchanged.
            var eased = Rider(Route(Altitudes(grade)), 200);
            eased.RealityLevel = reality;
            var plain = Rider(Route(Altitudes(equivalentGrade)), 200);

            Ride(eased, 40);
            Ride(plain, 40);

            Assert.Equal(plain.Speed, eased.Speed, 2);
            Assert.Equal(plain.RouteDistance, eased.RouteDistance, 1);
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(1.0)]
        [InlineData(-0.5)]
        public void AStepOfNoTimeOrOfASecondOrMoreMovesNothing(double step)
        {
            var rider = Rider(Route(0, 0, 0), 250);
            Ride(rider, 3);
            var (speed, distance) = (rider.Speed, rider.RouteDistance);

            // Steps of 0 s, 1 s and -0.5 s from the rider's own time must leave speed and distance
            // unchanged.
            rider.Update(rider.TrainingTime + step, rider.TrainingTime + step);

            Assert.Equal((speed, distance), (rider.Speed, rider.RouteDistance));
        }
    }
}
