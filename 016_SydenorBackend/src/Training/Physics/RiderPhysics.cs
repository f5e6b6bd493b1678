/*
 * Computes a rider's speed step by step from power, slope, drafting and a resistance factor using
 * an energy balance. Resistance is built from gravity along the slope, rolling resistance and
 * aerodynamic drag. Drag uses a CdA derived from rider weight through an estimated height and
 * frontal area. That CdA is scaled by the bike's slope spline and reduced by the drafting model.
 * Derived values depend on rider weight and are rebuilt whenever it changes. FlattenSlope
 * separately maps steep positive grades to gentler values.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Maths;
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training.Physics
{
    public class RiderPhysics
    {
        /// <summary>
        /// Multiplied by total weight times gravity to give the rolling resistance in
        /// GetOpposingForce, independent of slope and speed.
        /// </summary>
        public const double Crr = 0.004;

        public const double DefaultDragCoefficient = 0.677;
        public const double DefaultBmi = 23.5;

        public const double DefaultAirDensity = 1.22601;
        public const double DefaultDrivetrainEfficiency = 1;
        public const double Gravity = 9.81;

        /// <summary>
        /// Maps the grade/slope for inclines from 0 to 0.20 to flattened values ranging from 0 to 0.1268.
        /// </summary>
        private static readonly LinearSpline SlopeInterpolator;

        public double AirDensity { get; } = DefaultAirDensity;

        /// <summary>
        /// CdA reduction spline shared from DraftingModelSettings, indexed by a drafting factor in
        /// [0, 1].
        /// </summary>
        private readonly LinearSpline dfModel;
        private readonly BikePhysicalModelProperties bikeModelProperties;

        private double riderWeight;

        private double frontalArea;
        private double baseCdA;

        static RiderPhysics()
        {
            SlopeInterpolator = new LinearSpline();
            SlopeInterpolator.AddPoint(0, 0); 
            SlopeInterpolator.AddPoint(0.02, 0.0200);
            SlopeInterpolator.AddPoint(0.03, 0.0287);
            SlopeInterpolator.AddPoint(0.04, 0.0373);
            SlopeInterpolator.AddPoint(0.05, 0.0470);
            SlopeInterpolator.AddPoint(0.06, 0.0537);
            SlopeInterpolator.AddPoint(0.07, 0.0614);
            SlopeInterpolator.AddPoint(0.08, 0.0686);
            SlopeInterpolator.AddPoint(0.09, 0.0751);
            SlopeInterpolator.AddPoint(0.10, 0.0807);
            SlopeInterpolator.AddPoint(0.11, 0.0862);
            SlopeInterpolator.AddPoint(0.12, 0.0914);
            SlopeInterpolator.AddPoint(0.14, 0.1012);
            SlopeInterpolator.AddPoint(0.15, 0.1059);
            SlopeInterpolator.AddPoint(0.16, 0.1104);
            SlopeInterpolator.AddPoint(0.18, 0.1188);
            SlopeInterpolator.AddPoint(0.20, 0.1268);
        }

        public RiderPhysics(double weight, BikePhysicalModelProperties bikeModelProperties)
        {
            this.bikeModelProperties = bikeModelProperties;
            riderWeight = weight;
            dfModel = DraftingModelSettings.Instance.CdaReductionModel;

            // Run here so TotalWeight and baseCdA are set before any speed or force call.
            SetDerivedProperties();
        }

        public double RiderWeight
        {
            get => riderWeight;
            set
            {
                // An unchanged weight skips rebuilding the derived properties.
                if (value == riderWeight)
                {
                    return;
                }

                riderWeight = value;
                SetDerivedProperties();
            }
        }

        public double DragCoefficient => DefaultDragCoefficient;
        public double DrivetrainEfficiency => DefaultDrivetrainEfficiency;
        public double TotalWeight { get; private set; }

        public double CalculateSpeed(double currentSpeed, double power, double slope, double draftingFactor, double deltaTime, double frc = 1)
        {
            double efficiency = PowerTransmissionEfficiency(slope) * DrivetrainEfficiency;
            // Power is scaled by the slope-dependent transmission efficiency from the bike model
            // before any force is applied.
            power *= efficiency;

            double opposingForce;
            // From rest or from NaN, all of the power accelerates the rider, because drag and
            // resistance are left out. Despite its name, opposingForce holds net power in watts.
            if (double.IsNaN(currentSpeed) || currentSpeed <= 0)
            {
                currentSpeed = 0;
                opposingForce = power;
            }
            else
            {
                double forwardForce = GetOpposingForce(currentSpeed, slope, draftingFactor, frc).Total * currentSpeed;
                opposingForce = power - forwardForce;
            }

            // This follows from kinetic energy: v'^2 = v^2 + 2*P*dt/m. With 80 kg, v = 10, net 100
            // W and dt = 0.1 the result is 100.25, giving about 10.0125. From rest with 200 W, dt
            // = 1 and 80 kg it gives 5, about 2.24.
            double rawSpeedCalc = currentSpeed * currentSpeed + 2.0 * opposingForce * deltaTime / TotalWeight;
            double speed = rawSpeedCalc < 0 ? 0 : Math.Sqrt(rawSpeedCalc);
            // Once below 1 with no driving power, the rider snaps to a stop instead of slowing
            // toward zero without reaching it.
            if (speed < 1 && power <= 0)
            {
                speed = 0;
            }

            return speed;
        }

        /// <summary>
        /// Same step as CalculateSpeed but with no transmission efficiency, no drafting and a
        /// resistance factor of 1.
        /// </summary>
        public double CalculateSpeedNetRider(double currentSpeed, double power, double slope, double deltaTime)
        {
            double opposingForce;
            if (double.IsNaN(currentSpeed) || currentSpeed <= 0)
            {
                currentSpeed = 0;
                opposingForce = power;
            }
            else
            {
                double forwardForce = GetOpposingForce(currentSpeed, slope, 0, 1).Total * currentSpeed;
                opposingForce = power - forwardForce;
            }

            double rawSpeedCalc = currentSpeed * currentSpeed + 2.0 * opposingForce * deltaTime / TotalWeight;
            double speed = rawSpeedCalc < 0 ? 0 : Math.Sqrt(rawSpeedCalc);
            if (speed < 1 && power <= 0)
            {
                speed = 0;
            }

            return speed;
        }

        public OpposingForce GetOpposingForce(
            double speed,
            double slope,
            double draftingFactor,
            double frc = 1)
        {
            // The weight force, total mass times gravity, drives both the slope term and rolling
            // resistance.
            double force = TotalWeight * Gravity;

            /* The component of gravity parallel to the incline is simply the gravity value times the inclination percentage.
            This is the same as multiplying the perpendicular unit vector to the plane by Gravity and the parallel unit
            vector to the plane by the inclination percentage. When parallel and perpendicular unit vectors are
            combined/added together to give a non-unit resultant vector, the components of the resultant vector are just
            the original vectors scaled by the component/scalar amount. The following statement gives a force from
            gravity that points in the opposite direction to the velocity: */
            double gravityForce = slope * force;
            // frc scales uphill gravity directly but downhill by 2 - frc. With frc 0.8, a climb
            // feels 80% as steep and a descent pushes 120% as hard.
            if (slope > 0)
            {
                gravityForce *= frc;
            }
            else
            {
                gravityForce *= 2 - frc;
            }

            double rollingResistance = Crr * force;

            double cw = GetCw(slope, draftingFactor);
            // Drag is 0.5 * CdA * air density * v^2, further scaled by frc.
            double dragForce = 0.5 * cw * speed * speed * frc;

            return new OpposingForce(gravityForce, dragForce, rollingResistance);
        }

        public double GetCdA(double slope, double draftingFactor)
        {
            LinearSpline modelSpline = bikeModelProperties.Cda;
            // The base CdA is multiplied by the bike model's spline value at this slope.
            double val = baseCdA * modelSpline.Y(slope);

            draftingFactor = VTMath.Clamp(draftingFactor, 0, 1);
            // A clamped factor of 0 means no drafting, and the CdA is returned without reduction.
            if (draftingFactor <= 0)
            {
                return val;
            }
            // With the points set in DraftingModelSettings, a factor of 0.6 maps to 0.30, so CdA
            // is multiplied by 0.70. A factor of 1 gives 0.55, leaving 0.45.
            double reduction = 1 - dfModel.Y(draftingFactor);
            return val * reduction;
        }

        public double GetCw(double slope, double draftingFactor)
        {
            return GetCdA(slope, draftingFactor) * AirDensity;
        }

        public double PowerTransmissionEfficiency(double slope)
        {
            return bikeModelProperties.Pte.Y(slope);
        }

        private void SetDerivedProperties()
        {
            TotalWeight = riderWeight + bikeModelProperties.Weight;
            // Height comes from BMI = weight / height^2. For 75 kg at 23.5 that is about 1.79,
            // giving a frontal area of about 0.340 and a base CdA of about 0.230.
            frontalArea = GetFrontalArea(riderWeight, GetHeightEstimate(riderWeight, DefaultBmi));
            baseCdA = frontalArea * DragCoefficient;
        }

        public static double GetHeightEstimate(double weight, double bmi)
        {
            return Math.Sqrt(weight / bmi);
        }

        public static double GetFrontalArea(double weight, double height)
        {
            return 0.0293 * Math.Pow(height, 0.725) * Math.Pow(weight, 0.425) + 0.0604;
        }

        /// <summary>
        /// Flattens the slope to get a more realistic inclination. Positive slope only, for negative return the same value as passed.
        /// </summary>
        public static double FlattenSlope(double slope)
        {
            // Zero and negative slopes pass through unchanged. Positive slopes above 0.20 are
            // capped first, so 0.25 maps like 0.20 to 0.1268, while 0.10 maps to 0.0807.
            if (slope <= 0) return slope;
            slope = Math.Min(slope, 0.20);
            return SlopeInterpolator.Y(slope);
        }
    }
}
