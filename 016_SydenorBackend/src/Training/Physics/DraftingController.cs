/*
 * Computes how much one rider benefits from drafting behind others, and the power this saves.
 * Update snapshots every non-null AR rider into DraftRiderState values. UpdateDraftingState keeps
 * the moving, non-excluded riders and scores each one against the main rider from the longitudinal
 * gap and the lane offset, using two splines. It combines these scores into one factor for now and
 * one predicted 2 ahead, then turns the current factor into saved power through the rider's
 * physical model. Reset clears the state and marks drafting inactive by setting Distance to NaN.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training.Riders;
using PeldaRia.AR;
using PeldaRia.Maths.Spline;
using UnityEngine;

namespace Sydenor.Backend.Training.Physics
{
    public class DraftingController
    {
        /// <summary>
        /// Both lists are reused and cleared on every update.
        /// </summary>
        private readonly List<DraftRiderState> riderStates = new List<DraftRiderState>();
        private readonly List<DraftRiderState> draftableRiders = new List<DraftRiderState>();
        private readonly LinearSpline linearDistanceModel;
        private readonly LinearSpline laterLaneCurve;
        /// <summary>
        /// singleRider weights the strongest rider's factor, and allRiders weights the sum of all
        /// the others.
        /// </summary>
        private readonly (float singleRider, float allRiders) groupWeights;
        private double BestDraftingDistance { get; }

        public HashSet<int> ExcludedRiderIds { get; } = new HashSet<int>();

        public DraftingController(int riderId, RiderPhysics physicalModel) : this(riderId, physicalModel,
            DraftingModelSettings.Instance.LinearDistanceModel,
            DraftingModelSettings.Instance.LateralDistanceModel,
            DraftingModelSettings.Instance.GroupWeights)
        {
        }

        internal DraftingController(int riderId, RiderPhysics physicalModel, LinearSpline linearDistanceModel,
            LinearSpline lateralDistanceModel, (float, float) groupWeights)
        {
            RiderId = riderId;
            PhysicalModel = physicalModel;
            this.linearDistanceModel = linearDistanceModel;
            this.laterLaneCurve = lateralDistanceModel;
            this.groupWeights = groupWeights;

            BestDraftingDistance = ComputeBestDraftingDistance(linearDistanceModel);
        }

        /// <summary>
        /// Returns the X of the point with the highest Y. Because of &lt;=, a later point wins a
        /// tie, and an empty spline returns 0.
        /// </summary>
        internal static double ComputeBestDraftingDistance(LinearSpline linearDistanceModel)
        {
            double draftingFactorMax = 0;
            double draftingDistanceBestFactor = 0;
            for (int i = 0; i < linearDistanceModel.Count; i++)
            {
                if (draftingFactorMax <= linearDistanceModel.YAt(i))
                {
                    draftingFactorMax = linearDistanceModel.YAt(i);
                    draftingDistanceBestFactor = linearDistanceModel.XAt(i);
                }
            }

            return draftingDistanceBestFactor;
        }

        public int RiderId { get; }
        public RiderPhysics PhysicalModel { get; }
        public float Factor { get; private set; }
        public float FactorPrediction { get; private set; }
        public float MaxSingleDraftingFactor { get; private set; }

        /// <summary>
        /// When the gap is larger than the best drafting distance, the higher of the current and
        /// predicted factors is used. A NaN Distance fails the comparison and yields Factor.
        /// </summary>
        public float FactorForResistanceControl
        {
            get
            {
                if (Distance > BestDraftingDistance)
                {
                    return Mathf.Max(Factor, FactorPrediction);
                }

                return Factor;
            }
        }

        public float Distance { get; private set; }

        public double PowerSaving { get; private set; }
        public double PowerPercentSaving { get; private set; }

        /// <summary>
        /// Distance is NaN after Reset and whenever no rider gave a factor above zero.
        /// </summary>
        public bool IsDraftingActive => !float.IsNaN(Distance);

        public void Update(double slope, double speed, ARLaneObjectsController arRidersController)
        {
            // The rider's own entry must exist. It also ends up in riderStates and is skipped
            // later by id.
            if (arRidersController == null ||
                speed < 0 ||
                !arRidersController.ArRiders.TryGetValue(RiderId, out var arMine) ||
                arMine == null)
            {
                Reset();
                return;
            }

            var mainRider = ToRiderState(RiderId, arMine);

            riderStates.Clear();
            foreach (var pair in arRidersController.ArRiders)
            {
                if (pair.Value == null) continue;
                riderStates.Add(ToRiderState(pair.Key, pair.Value));
            }

            UpdateDraftingState(slope, speed, mainRider, riderStates);
        }

        private static DraftRiderState ToRiderState(int id, ARLaneObject rider)
        {
            return new DraftRiderState(id, rider.Distance, rider.Speed, rider.Lane, rider.DeltaLane);
        }

        internal void UpdateDraftingState(double slope, double speed, DraftRiderState? mainRider,
            IReadOnlyList<DraftRiderState> riders)
        {
            if (speed < 0 || mainRider == null)
            {
                Reset();
                return;
            }

            var mainRiderValue = mainRider.Value;

            // Riders with zero or negative speed, or an excluded id, never contribute. The
            // prediction pass uses the same list with a horizon of 2.
            draftableRiders.Clear();
            for (int i = 0; i < riders.Count; i++)
            {
                var arRider = riders[i];
                if (arRider.Speed <= 0) continue;
                if (ExcludedRiderIds.Contains(arRider.Id)) continue;
                draftableRiders.Add(arRider);
            }

            (Factor, Distance, MaxSingleDraftingFactor) = ComputeDraftingParameter(mainRiderValue, draftableRiders, 0f);
            (FactorPrediction, _, _) = ComputeDraftingParameter(mainRiderValue, draftableRiders, 2f);

            (PowerSaving, PowerPercentSaving) = GetPowerSaving(Factor, slope, speed);
        }

        public void Reset()
        {
            Factor = 0f;
            FactorPrediction = 0f;
            MaxSingleDraftingFactor = 0f;
            Distance = float.NaN;
            PowerSaving = 0;
        }

        internal (float factor, float distance, float maxSingleRiderFactor) ComputeDraftingParameter(
            DraftRiderState mainRider,
            IReadOnlyList<DraftRiderState> arRiders,
            float prediction)
        {
            var riderDistance = float.NaN;
            var maxFactor = 0f;
            var sumFactor = 0f;
            
            for (var riderIndex = 0; riderIndex < arRiders.Count; riderIndex++)
            {
                var rider = arRiders[riderIndex];
                
                if (rider.Id == mainRider.Id) continue;
              
                var (factor, distance) = GetRiderDraftingParameter(mainRider, rider, prediction);
                
                // The reported distance belongs to the rider with the strongest factor; if every
                // factor is zero, it stays NaN.
                if (factor > maxFactor)
                {
                    maxFactor = factor;
                    riderDistance = distance;
                }

                sumFactor += factor;
            }

            // Example with weights 0.9 and 0.2 and factors 0.5 and 0.3: 0.9 × 0.5 + 0.2 × 0.3 =
            // 0.51, then clamped to 0..1.
            return (Mathf.Clamp01(groupWeights.singleRider * maxFactor + groupWeights.allRiders * (sumFactor - maxFactor)), riderDistance, maxFactor);
        }

        internal (float factor, float distance) GetRiderDraftingParameter(DraftRiderState target, DraftRiderState other, float prediction)
        {
            var otherRiderDistance = other.Distance + other.Speed * prediction;
            var thisRiderDistance = target.Distance + target.Speed * prediction;

            // The gap is positive when the other rider is ahead, and this signed gap is the X of
            // the linear model.
            var distanceDifference = otherRiderDistance - thisRiderDistance;

            var draftingFactor = (float) linearDistanceModel.Y(distanceDifference);
            // A zero longitudinal factor skips the lane check and reports NaN, so this rider can
            // never become the reported one.
            if (draftingFactor == 0f) return (0, float.NaN);

            var otherRiderLane = other.Lane + other.DeltaLane * prediction;
            var thisRiderLane = target.Lane + target.DeltaLane * prediction;
            
            var laneDifference = Mathf.Abs(otherRiderLane - thisRiderLane);
            // The lateral spline is sampled at the absolute lane offset, and the product is
            // clamped to 0..1.
            var distanceFactor = (float) laterLaneCurve.Y(laneDifference);

            return (Mathf.Clamp01(draftingFactor * distanceFactor), distanceDifference);
        }

        public (double power, double percentual) GetPowerSaving(float draftingFactor, double slope, double speed)
        {
            if (draftingFactor <= 0f) return (0, 0);

            // Cw is taken once without and once with the drafting factor; the opposing force is
            // computed without drafting.
            var cwOrigin = PhysicalModel.GetCw(slope, 0);
            var cwDraft = PhysicalModel.GetCw(slope, draftingFactor);
           
            var forceWithoutDrafting = PhysicalModel.GetOpposingForce(speed, slope, 0, 1.0);

            return ComputePowerSaving(speed, cwOrigin, cwDraft, forceWithoutDrafting);
        }

        public static (double power, double percentual) ComputePowerSaving(double speed, double cwOrig, double cwDraft, OpposingForce forceOrig)
        {
            // Example: Cw falling from 0.3 to 0.21 gives a bonus of 0.3. Drag 20 at speed 10 then
            // saves 60. With rolling resistance 5 and gravity 15 the total is 40, so the
            // percentage is 0.3 × 20/40 × 100 = 15.
            var draftingBonus = 1 - cwDraft / cwOrig;

            var power = forceOrig.Drag * speed * draftingBonus;
            // A negative gravity term is left out of the total, so the percentage is measured
            // against drag, rolling resistance and positive gravity only.
            var forceWithoutDrafting = forceOrig.Drag + forceOrig.RollingResistance +
                                       (forceOrig.Gravity > 0 ? forceOrig.Gravity : 0);
            var percentual = draftingBonus * (forceOrig.Drag / forceWithoutDrafting) * 100;

            return (power, percentual);
        }
    }
}
