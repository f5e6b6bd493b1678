/*
 * Keeps a set of simulated ghost riders around the main rider of a route training. Each Update
 * first reconciles the tracked list with GhostRidersCount, spawning riders near the main rider or
 * dropping them from the end, then steers every ghost. Steering copies reality settings from the
 * main rider and scales each ghost's power by how far it sits ahead of or behind the main rider,
 * so the ghosts stay close to the main rider. Every spawn and removal is mirrored into the
 * training through AddGhostRider and RemoveGhostRider, so the local list and the training hold the
 * same riders.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Maths;
using UnityEngine;

namespace Sydenor.UI.Training.GhostRiders
{
    public class GhostRidersController: IGhostRidersController
    {
        private RouteTraining Training { get; }
        
        /// <summary>
        /// Read through Training on every access, so it always reflects the training's current main
        /// rider.
        /// </summary>
        private RouteRider MainRider => Training.MainRider;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IUserAvatarManager userAvatarManager;
        
        /// <summary>
        /// Holds the ghosts this controller created, in creation order; removal trims from the end
        /// of this list.
        /// </summary>
        private readonly List<GhostRider> ghostRiders = new List<GhostRider>();

        /// <summary>
        /// Target number of ghosts; setting it has no effect until the next Update reconciles the
        /// list.
        /// </summary>
        public int GhostRidersCount { get; set; }

        public GhostRidersController(RouteTraining training)
        {
            Training = training;
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            userAvatarManager = IoC.Get<IUserAvatarManager>();
        }

        public virtual void Update()
        {
            // Reconciling the count first means riders spawned this call are steered in the same
            // call.
            UpdateGhostRidersCount();
            UpdateGhostRiders(ghostRiders);
        }

        private void AddGhostRider(GhostRider rider)
        {
            Training.AddGhostRider(rider);
        }
        
        private void RemoveGhostRider(int riderId)
        {
            Training.RemoveGhostRider(riderId);
        }

        private void UpdateGhostRidersCount()
        {
            // Compares the tracked list, not the training, with the requested count to decide
            // whether to spawn or remove riders.
            var currentCount = ghostRiders.Count;
            var newCount = GhostRidersCount;

            if (newCount > currentCount)
            {
                // Need to add more riders
                var createdRiders = GhostRidersFactory.CreateRiders(
                    MainRider.Ftp,
                    MainRider.Weight,
                    MainRider.Route,
                    MainRider.RouteMaxSpeed,
                    currentCount,
                    newCount,
                    MainRider.AvatarSetup,
                    assetInstanceManager,
                    userAvatarManager
                );

                var currentDistance = MainRider.RouteDistance;
                var currentSpeed = MainRider.Speed;
                var currentPower = MainRider.GetCurrentValue(SydenorAttribute.Power);
                // A NaN power reading from the main rider is treated as zero so the spawned
                // ghosts' power stays finite.
                if (double.IsNaN(currentPower))
                {
                    currentPower = 0;
                }
                
                foreach (var rider in createdRiders)
                {
                    AddGhostRider(rider);
                    ghostRiders.Add(rider);
                    
                    if (currentDistance > 0)
                    {
                        // Once the main rider has moved, a ghost spawns 5 to 14 units ahead
                        // (Unity's integer Range excludes its maximum), capped at the route
                        // length; e.g. distance 100 gives 105 to 114.
                        rider.RouteDistance = Math.Min(currentDistance + UnityEngine.Random.Range(5, 15), rider.Route.Length);
                    }
                    else
                    {
                        rider.RouteDistance = currentDistance;
                    }
                    
                    // Speed and power start within ±10% of the main rider's, so the new ghosts do
                    // not move in lockstep.
                    rider.Speed = UnityEngine.Random.Range(0.9f, 1.1f) * currentSpeed;
                    rider.Power = UnityEngine.Random.Range(0.9f, 1.1f) * currentPower;
                }
            }
            else if (newCount < currentCount)
            {
                // Need to remove riders from the end of the list
                for (var i = currentCount; i > newCount; i--)
                {
                    // Walks down from the last index; e.g. shrinking from 5 to 2 removes indices
                    // 4, 3 and 2, each from the list and from the training.
                    var riderToRemove = ghostRiders[i - 1];
                    ghostRiders.Remove(riderToRemove);
                    RemoveGhostRider(riderToRemove.Id);
                }
            }
        }
        
        private void UpdateGhostRiders(List<GhostRider> ridersToUpdate)
        {
            if (ridersToUpdate == null || ridersToUpdate.Count == 0)
            {
                return;
            }
            
            var mainRiderPower = MainRider.GetCurrentValue(SydenorAttribute.Power);
            if (double.IsNaN(mainRiderPower))
            {
                mainRiderPower = 0;
            }
            
            foreach (var ghostRider in ridersToUpdate)
            {
                var mainRider = MainRider;
                if (mainRider != null)
                {
                    // Ghosts share the main rider's reality level, drafting factor and force
                    // reduction, which falls back to 1 when RideReality is null.
                    ghostRider.RealityLevel = mainRider.RealityLevel;
                    ghostRider.DraftingParameter = mainRider.CurrentDraftingFactor;
                    ghostRider.ForceReductionCoefficient = mainRider.RideReality?.ForceReductionCoefficient ?? 1;
                }
                
                // Cadence follows the power set on the previous call: a ghost with zero power
                // stops pedalling, otherwise it uses its default cadence.
                if (ghostRider.Power == 0)
                {
                    ghostRider.Cadence = 0;
                }
                else
                {
                    ghostRider.Cadence = ghostRider.DefaultCadence;
                }
                
                // Calculate difference and adjust ghost rider accordingly
                var difference = MainRider.RouteDistance - ghostRider.RouteDistance;
                
                // With a gap above 200 units the ghost is placed at the main rider's distance plus
                // -7 to 3, never below 0, at 95–105% of its speed, and is not steered again on
                // this call.
                if (Math.Abs(difference) > 200)
                {
                    // Too far apart, reset the ghost rider to be closer
                    ghostRider.RouteDistance = Math.Max(MainRider.RouteDistance + UnityEngine.Random.Range(-7f, 3f), 0);
                    ghostRider.Speed = UnityEngine.Random.Range(0.95f, 1.05f) * MainRider.Speed;
                    continue;
                }
                
                if (difference < -10)
                {
                    // The ghost is more than 10 units ahead, so it gets 80–90% of the main rider's
                    // power; e.g. 200 W gives 160–180 W.
                    var speedMultiplier = VTMath.Lerp(-50, 0.8, -10, 0.9, difference);
                    speedMultiplier = VTMath.Clamp(speedMultiplier, 0.8, 0.9);
                    ghostRider.Power = mainRiderPower * speedMultiplier;
                    // Power is only zero here when the main rider's power is zero; speed is then
                    // capped directly at 85–95% of the main rider's, but only when the ghost is
                    // faster.
                    if (ghostRider.Power == 0 && ghostRider.Speed > MainRider.Speed)
                    {
                        speedMultiplier = VTMath.Lerp(-50, 0.85, -10, 0.95, difference);
                        speedMultiplier = VTMath.Clamp(speedMultiplier, 0.85, 0.95);
                        ghostRider.Speed = MainRider.Speed * speedMultiplier;
                    }
                }
                else if (difference > 10)
                {
                    // The ghost trails by more than 10 units, so it gets 110–135% of the main
                    // rider's power to catch up; e.g. 200 W gives 220–270 W.
                    var speedMultiplier = VTMath.Lerp(10, 1.1, 50, 1.35, difference);
                    speedMultiplier = VTMath.Clamp(speedMultiplier, 1.1, 1.35);
                    ghostRider.Power = mainRiderPower * speedMultiplier;
                    // With zero main-rider power, a ghost slower than the main rider gets its
                    // speed set to 105–115% of the main rider's instead.
                    if (ghostRider.Power == 0 && ghostRider.Speed < MainRider.Speed)
                    {
                        speedMultiplier = VTMath.Lerp(10, 1.05, 50, 1.15, difference);
                        speedMultiplier = VTMath.Clamp(speedMultiplier, 1.05, 1.15);
                        ghostRider.Speed = MainRider.Speed * speedMultiplier;
                    }
                }
                else if (ghostRider.Power == 0 && mainRiderPower > 0)
                {
                    // Within ±10 units, an idle ghost restarts when the main rider pedals, at ±10%
                    // of at least 100; e.g. 80 W gives 90–110.
                    var powerRandom = UnityEngine.Random.Range(0.9f, 1.1f);
                    ghostRider.Power = powerRandom * Math.Max(mainRiderPower, 100);
                }
            }
        }
    }
}
