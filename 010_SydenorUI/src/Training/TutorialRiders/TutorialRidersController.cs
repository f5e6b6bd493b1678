/*
 * Creates a set of tutorial riders near the main rider of a route training and steers them every
 * frame so they stay around that rider. AddTutorialRiders must run before Update has anything to
 * do. Update copies the main rider's values into each tutorial rider, then scales its power or
 * speed by how far it is from the main rider. One rider can be switched into a drafting mode that
 * holds it just ahead of the main rider.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Maths;
using UnityEngine;

namespace Sydenor.UI.Training.TutorialRiders
{
    public class TutorialRidersController
    {
        private BaseRouteTraining<RouteRider> Training { get; }
        private RouteRider MainRider => this.Training.MainRider;

        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly List<TutorialRider> tutorialRiders = new();

        public TutorialRidersController(BaseRouteTraining<RouteRider> training)
        {
            this.Training = training;
            this.assetInstanceManager = IoC.Get<IAssetInstanceManager>();
        }

        public void Update()
        {
            this.UpdateTutorialRiders(this.tutorialRiders);
        }

        private void UpdateTutorialRiders(List<TutorialRider> ridersToUpdate)
        {
            if (ridersToUpdate == null || ridersToUpdate.Count == 0)
            {
                return;
            }

            double power = this.MainRider.GetCurrentValue(SydenorAttribute.Power);
            // A NaN reading is treated as zero power so the scaling below never produces NaN.
            if (double.IsNaN(power))
            {
                power = 0D;
            }

            foreach (TutorialRider rider in ridersToUpdate)
            {
                rider.CopyMainRiderValues(this.MainRider);
                // Positive when the main rider is further along. Main at 500 and rider at 480
                // gives 20, which takes the UpdateRiderAhead branch.
                double deltaDistance = this.MainRider.RouteDistance - rider.RouteDistance;
                if (rider.IsTutorialDraftingRider)
                {
                    this.UpdateDraftingRider(rider, power);
                }
                else if (deltaDistance < -10D)
                {
                    this.UpdateRiderBehind(rider, power, deltaDistance);
                }
                else if (deltaDistance > 10D)
                {
                    this.UpdateRiderAhead(rider, power, deltaDistance);
                }
                else
                {
                    UpdateRiderNear(rider, power);
                }
            }
        }

        public void ToggleTutorialDraftingRider()
        {
            // If any rider is drafting, all are cleared; otherwise the first rider becomes the
            // drafting one, so toggling twice returns to none.
            if (this.tutorialRiders?.Exists(r => r.IsTutorialDraftingRider) ?? false)
            {
                this.tutorialRiders?.ForEach(r => r.IsTutorialDraftingRider = false);
            }
            else
            {
                TutorialRider rider = this.tutorialRiders?.FirstOrDefault();
                if (rider != null)
                {
                    rider.IsTutorialDraftingRider = true;
                }
            }
        }

        public void AddTutorialRiders()
        {
            // Riders are created only once; later calls do nothing while the list has entries.
            if (this.tutorialRiders.Count > 0)
            {
                return;
            }

            var tutorialRiders = TutorialRidersFactory.CreateTutorialRiders(
                this.MainRider.Ftp, this.MainRider.Weight,
                this.MainRider.Route, this.MainRider.RouteMaxSpeed,
                this.assetInstanceManager, this.MainRider
            );

            var speed = this.MainRider.Speed;
            for (int i = 0; i < tutorialRiders.Count; i++)
            {
                TutorialRider rider = tutorialRiders[i];
                this.Training.AddTutorialRider(rider);
                this.tutorialRiders.Add(rider);

                // Each rider starts 15 units behind the main rider, but never before the start of
                // the route.
                rider.RouteDistance = System.Math.Max(this.MainRider.RouteDistance - 15, 0);
                // Speeds step up by 1 per rider, so a main rider at 30 gives 31, 32, 33 and the
                // riders spread out. A stopped main rider leaves them all at 0.
                rider.Speed = speed > 0 ? speed + (i + 1) : 0;
            }
        }

        private void UpdateRiderBehind(TutorialRider rider, double power, double deltaDistance)
        {
            // Here deltaDistance is below -10, so the tutorial rider is more than 10 units further
            // along. -50 maps to 0.8 and -10 to 0.9, so -30 gives 0.85 of the main rider's power,
            // and values outside that range are clamped.
            double factor = VTMath.Lerp(-50, 0.8, -10, 0.9, deltaDistance);
            factor = VTMath.Clamp(factor, 0.8, 0.9);
            rider.Power = power * factor;
            // With zero power, a rider that is faster than the main rider has its speed set
            // directly to 85–95% of the main rider's speed.
            if (rider.Power == 0 && rider.Speed > this.MainRider.Speed)
            {
                factor = VTMath.Lerp(-50, 0.85, -10, 0.95, deltaDistance);
                factor = VTMath.Clamp(factor, 0.85, 0.95);
                rider.Speed = this.MainRider.Speed * factor;
            }
        }

        private void UpdateRiderAhead(TutorialRider rider, double power, double deltaDistance)
        {
            // Here the rider trails by more than 10 units. 10 maps to 1.1 and 50 to 1.35, so 30
            // gives 1.225 times the main rider's power.
            double factor = VTMath.Lerp(10, 1.1, 50, 1.35, deltaDistance);
            factor = VTMath.Clamp(factor, 1.1, 1.35);
            rider.Power = power * factor;
            // With zero power, a rider that is slower than the main rider has its speed set to
            // 105–115% of the main rider's speed.
            if (rider.Power == 0 && rider.Speed < this.MainRider.Speed)
            {
                factor = VTMath.Lerp(10, 1.05, 50, 1.15, deltaDistance);
                factor = VTMath.Clamp(factor, 1.05, 1.15);
                rider.Speed = this.MainRider.Speed * factor;
            }
        }

        private static void UpdateRiderNear(TutorialRider rider, double power)
        {
            // Acts only when the rider has no power and the main rider has some. The floor of 100
            // means a main rider at 60 still gives 90–110.
            if (rider.Power == 0 && power > 0)
            {
                float factor = Random.Range(0.9f, 1.1f);
                rider.Power = factor * System.Math.Max(power, 100);
            }
        }

        private void UpdateDraftingRider(TutorialRider rider, double power)
        {
            // Each frame moves the rider a fraction (Time.deltaTime * 0.5) of the way toward a
            // point 3 units ahead of the main rider, so it approaches smoothly instead of jumping.
            rider.RouteDistance = Mathf.Lerp((float)rider.RouteDistance, (float)this.MainRider.RouteDistance + 3f, Time.deltaTime * 0.5f);
            rider.Speed = this.MainRider.Speed;
            rider.Power = power;
        }
    }
}
