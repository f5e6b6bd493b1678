/*
 * Base class for riders: holds identity, weight and the RiderPhysics model. It turns each Update
 * into clock and training-time deltas that subclasses consume in UpdateCurrentValues. It also
 * provides the shared speed cap in TryApplyBraking, using the route's maximum speed when one is
 * set.
 */
using Caliburn.Micro;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Sydenor.Backend.Training.Sample.Power;
using NLog;
using Sydenor.Backend.Training.Sample;
using System.Linq;

namespace Sydenor.Backend.Training.Riders {
    public abstract class SydenorRider : IRider {

        public const double DefaultWeight = 75;
        public const double MaxUnlimitedSpeed = 60;
        public const int NetRankInvalid = -1;
        public const int CareerLevelIndexInvalid = -1;

        public abstract string NameShort { get; }
        public abstract string NameLong { get; }

        public abstract bool SupportAttribute(SydenorAttribute attribute);
        public abstract double GetCurrentValue(SydenorAttribute attribute);

        protected abstract void UpdateCurrentValues(double deltaTime, double deltaTrainingTime);

        public virtual int CareerLevelIndex { get; protected set; } = CareerLevelIndexInvalid;

        public int NetRank { get; set; } = NetRankInvalid;

        protected double lastUpdateTime;
        private double riderWeight;
        private double deltaUpdateTrainingTime;

        protected int riderId;

        protected SydenorRider(RiderSettings settings) {
            this.riderWeight = settings.Weight;
            this.BikePhysicalModel = settings.BikePhysicalModelProperties;

            // The physics model gets a sanitised weight, falling back to DefaultWeight for NaN,
            // infinite or non-positive values.
            this.PhysicalModel = new RiderPhysics(ToSafeWeight(settings.Weight), settings.BikePhysicalModelProperties );
        }

        public int Id => this.riderId;
        public string FirebaseUid { get; protected set; }
        public string Username { get; protected set; }
        public Sydenor.Backend.User.UserGender Gender { get; protected set; }
        public double Speed { get; protected set; }
        public double TrainingTime { get; private set; }
        public double StartTimeOffset { get; set; }
        public Color UserColor { get; protected set; }
        public double Ftp { get; protected set; }

        public BikePhysicalModelProperties BikePhysicalModel { get; }

        public double Weight { 
            get => this.riderWeight;

            protected set {

                // Invalid weights are ignored and the previous weight is kept; valid ones also
                // update the physics model when it exists.
                if(double.IsInfinity(value) || double.IsNaN(value) || value <= 0) {
                    return;
                }

                riderWeight = ToSafeWeight(value);

                if(PhysicalModel != null) {
                    PhysicalModel.RiderWeight = riderWeight;
                }
            }
        }

        public string AvatarUrl { get; protected set; }
        public string CountryCode { get; protected set; }
        public string Team { get; protected set; }
        public RiderPhysics PhysicalModel { get; }
        public bool IsBraking { get; private set; }
        public IRouteMaxSpeed RouteMaxSpeed { get; protected set; }


        public virtual void Update(double trainingTime, double clockTime) {
            // On the first call lastUpdateTime is 0, so the clock delta is 0. The training delta
            // is measured from the previous TrainingTime, which starts at 0.
            double clockDeltaTime = this.lastUpdateTime > 0 ? clockTime - this.lastUpdateTime : 0;

            this.lastUpdateTime = clockTime;
            this.deltaUpdateTrainingTime = trainingTime - this.TrainingTime;
            this.TrainingTime = trainingTime;

            this.UpdateCurrentValues(clockDeltaTime, this.deltaUpdateTrainingTime);
        }

        protected virtual double TryApplyBraking(double speed, double atDistance, double? maxSpeed = null) {
            // An explicit maxSpeed wins, then the route's maximum at that distance, then
            // MaxUnlimitedSpeed. Example: speed 15 against a limit of 12 returns 12 and sets
            // IsBraking, while speed 10 returns 10 and clears it.
            maxSpeed ??= this.RouteMaxSpeed?.GetMaxSpeedAtDistance(atDistance) ?? MaxUnlimitedSpeed;

            this.IsBraking = speed > maxSpeed && maxSpeed != null;

            return Math.Min(speed, (double)maxSpeed);
        }

        private static double ToSafeWeight(double weight) => double.IsNaN(weight) || double.IsInfinity(weight) || weight <= 0 ? DefaultWeight : weight;
    }
}
